using UnityEngine;

// The collectable cards: 8 cards of 3 parts, how many of each part the player owns, in PlayerPrefs.
// Card and part numbers are 1-based, except the 0-based card index of GetCardSprite and GetCardName.
public static class CardsList
{
    const int Cards = 8;
    const int Parts = 3;

    // Set when a part the player did not own arrives, until the cards screen is opened.
    public static bool NewCard
    {
        get { return PlayerPrefs.GetInt("card_new", 0) == 1; }
        set { PlayerPrefs.SetInt("card_new", value ? 1 : 0); }
    }

    public static int GetCount()
    {
        return Cards;
    }

    public static int GetCard(int card, int part)
    {
        return PlayerPrefs.GetInt("card_" + card + "_" + part, 0);
    }

    public static void SetCard(int card, int part)
    {
        PlayerPrefs.SetInt("card_" + card + "_" + part, GetCard(card, part) + 1);
        PlayerPrefs.Save();
    }

    public static bool IsCardOpened(int card)
    {
        for (int part = 1; part <= Parts; part++)
        {
            if (GetCard(card, part) == 0)
                return false;
        }
        return true;
    }

    public static bool IsAllCardOpened()
    {
        for (int card = 1; card <= Cards; card++)
        {
            if (!IsCardOpened(card))
                return false;
        }
        return true;
    }

    // Counts the parts that came again.
    public static void SetDuplicateCard(int count)
    {
        PlayerPrefs.SetInt("card_duplicates", PlayerPrefs.GetInt("card_duplicates", 0) + count);
        PlayerPrefs.Save();
    }

    public static Sprite GetCardSprite(int index, int part)
    {
        return Resources.Load<Sprite>("UI/Cards/card" + (index + 1) + "_" + part);
    }

    public static string GetCardName(int index, int part)
    {
        return Localizator.s("card_name" + (index + 1)) + " " + part + "/" + Parts;
    }
}
