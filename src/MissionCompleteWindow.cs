// One window of the mission-complete sequence: a bonus (name and reward), or the three cards won.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionCompleteWindow : MonoBehaviour
{
    public Text title;
    public Text reward;
    public Image[] cards;
    public Text[] cardNames;

    public void Init(BonusesManager.MissionBonus bonus)
    {
        title.text = bonus.name;
        reward.text = bonus.premium > 0 ? "+" + bonus.money + " +" + bonus.premium : "+" + bonus.money;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Show(KeyValuePair<int, int> card1, KeyValuePair<int, int> card2, KeyValuePair<int, int> card3)
    {
        KeyValuePair<int, int>[] list = { card1, card2, card3 };
        for (int i = 0; i < list.Length; ++i)
        {
            // CreateCard gives -1 once every card is opened: that place stays empty.
            cards[i].gameObject.SetActive(list[i].Key > 0);
            if (list[i].Key > 0)
            {
                cards[i].sprite = CardsList.GetCardSprite(list[i].Key - 1, list[i].Value);
                cardNames[i].text = CardsList.GetCardName(list[i].Key - 1, list[i].Value);
            }
        }
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
