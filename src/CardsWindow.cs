/*
 * Owns one card screen, loaded from a resource prefab and shared through static members, and
 * decides which card part the player gets. Awake builds the screen once, initialises it and hides
 * it a frame later, while Show and Close toggle it and pause or resume time. CreateCard picks a
 * card either in a fixed order or by weighted chance. AddCard records it, marks it as a duplicate
 * or a new card, and may switch the current drone. The last picked card stays in static fields for
 * GetCardNum.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Dordevel;

public class CardsWindow : MonoBehaviour
{
	static GameObject CardsScreen;
	public static CardsWindow instance;

	void Awake()
	{
		instance = this;

		// The screen is static, so a later Awake reuses the existing one instead of instantiating
		// another.
		if (CardsScreen == null) {
			GameObject prefab = Resources.Load("UI/CardsScreen") as GameObject;
			CardsScreen = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
			CardsScreen.name = "CardsScreen";
			CardsScreen.GetComponent<WindowCardsController>().Init();
            // Hide runs one frame after Init, through the coroutine below, rather than right away.
            StartCoroutine(HideNextFrame());
		}
	}

    IEnumerator HideNextFrame()
    {
        yield return null;
        CardsScreen.GetComponent<WindowCardsController>().Hide();
    }

	public static void Show()
	{
		if (CardsScreen != null) {
			CardsScreen.GetComponent<WindowCardsController>().Show();
		}
        Analytics.LogEvent("cards_open");
        Time.timeScale = 0;
	}

	public static void InvalidateViews()
	{
		CardsScreen.GetComponent<WindowCardsController>().InvalidateViews();
	}

	public static void Close()
	{
		CardsScreen.GetComponent<WindowCardsController>().HideWithAds();
		SoundManager.Play("click");
        Analytics.LogEvent("cards_close");
        Time.timeScale = 1;
	}

    /// <summary>
    /// These hold the last picked card number, counted from 1, and the part within it, from 1 to 3,
    /// which GetCardNum reads back.
    /// </summary>
    private static int cardN = 1;
    private static int cardNIn = 1;
    public static KeyValuePair<int, int> CreateCard(bool orig = false, bool missionComplete = false)
    {
        if (CardsList.IsAllCardOpened())
        {
            // (-1, -1) means no card was given.
            return new KeyValuePair<int, int>(-1, -1);
        }

        // With orig set, the first part with a stored count of 0 is taken, scanning cards in order
        // and parts 1 to 3. For example, if card 1 is complete and card 2 part 2 is empty, the
        // result is (2, 2), and it is added at once.
        if (orig)
        {
            bool found = false;
            for (int card = 0; card < CardsList.GetCount(); card++)
            {
                for (int part = 0; part < 3; part++)
                {
                    if(CardsList.GetCard(card+1, part+1) == 0)
                    {
                        cardN = card + 1;
                        cardNIn = part + 1;
                        found = true;
                        break;
                    }
                }

                if (found) break;
            }

            AddCard(cardN, cardNIn);

            return new KeyValuePair<int, int>(cardN, cardNIn);
        }

        // For a random drop the base chance is 0.2, plus 0.05 for each of cards 4, 5 and 6 that is
        // opened, so at most 0.35. With cards 4 and 5 opened the chance is 0.3, and a roll of 0.25
        // gives a card.
        float val = UnityEngine.Random.Range(0.0f, 1.0f);
        float chance = 0.2f;
        if (CardsList.IsCardOpened(4)) chance += 0.05f;
        if (CardsList.IsCardOpened(5)) chance += 0.05f;
        if (CardsList.IsCardOpened(6)) chance += 0.05f;

        // A completed mission yields a card whatever the roll.
        if (!(val < chance) && !missionComplete) return new KeyValuePair<int, int>(-1, -1);

        // Integer Range excludes its upper bound, so the card is 1 to 8 and the part is 1 to 3.
        cardN = UnityEngine.Random.Range(1, 9);
        cardNIn = UnityEngine.Random.Range(1, 4);

        // Only mission completion adds the card here. A winning roll just returns it, so the
        // caller must call AddCard.
        if (missionComplete)
        {
            AddCard(cardN, cardNIn);
        }

        return new KeyValuePair<int, int>(cardN, cardNIn);
    }

    public static bool AddCard(int cardNum, int cardNumIn)
    {
        bool duplicate = false;

        CardsList.SetCard(cardNum, cardNumIn);
        
        // After SetCard, a stored count above 1 counts as a duplicate; otherwise the NewCard flag
        // is raised.
        if (CardsList.GetCard(cardNum, cardNumIn) > 1)
        {
            CardsList.SetDuplicateCard(1);
            duplicate = true;
        }
        else
        {
            CardsList.NewCard = true;
        }

        // Cards 7 and 8 become the current drone once IsCardOpened reports them as opened.
        if (cardNum == 7 && CardsList.IsCardOpened(7))
            PlayerInfo.Set("currentdrone", 7f);
        if (cardNum == 8 && CardsList.IsCardOpened(8))
            PlayerInfo.Set("currentdrone", 8f);

        return duplicate;
    }

    public static KeyValuePair<int, int> GetCardNum()
    {
        return new KeyValuePair<int, int>(cardN, cardNIn);
    }
}
