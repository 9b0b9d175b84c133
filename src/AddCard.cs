/*
 * A pickup that shows one card's sprite and, when a collider on layer 8 enters its trigger, plays
 * a sound, registers the card, reports the result during a card-bonus mission and then destroys
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;


public class AddCard : MonoBehaviour
{
		public KeyValuePair<int, int> CardParam;

		

		public void Init (KeyValuePair<int, int> cardParam)
		{
				CardParam = cardParam;

				// The sprite lookup gets Key minus one, while CardsWindow.AddCard below gets Key
				// unchanged.
				GetComponent <SpriteRenderer> ().sprite = CardsList.GetCardSprite (CardParam.Key - 1, CardParam.Value);
		}

		void OnTriggerEnter (Collider c)
		{

				if (c.gameObject.layer == 8) {
						Dordevel.SoundManager.Play ("upgrade", false, true);

						bool isCardCollected = CardsWindow.AddCard (CardParam.Key, CardParam.Value);
						if (WorldManager.instance.missionController != null && WorldManager.instance.missionController.CheckMission () == Constants.CARD_BONUS) {
								if (!isCardCollected)
										NewCardWindow.Show (CardParam);
								else
										WorldManager.instance.SetMessage (Localizator.s ("card_collected"), 2);
						}
						Destroy (gameObject);
				}
		}

}
