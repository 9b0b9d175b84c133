using UnityEngine;
using UnityEngine.UI;

using Dordevel;

// The cards screen: every part of every card, the owned ones lit, with the cards' names.
public class WindowCardsController : MonoBehaviour
{
    // Card by card, three parts each, in CardsList's order.
    public Image[] parts;
    public Text[] names;
    public Color ownedColor = Color.white;
    public Color missingColor = new Color(0.3f, 0.3f, 0.3f, 0.5f);

    public void Init()
    {
        gameObject.SetActive(true);
        InvalidateViews();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        InvalidateViews();
        CardsList.NewCard = false;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void HideWithAds()
    {
        Hide();
        DordevelLocator.getPlugin().ShowInterstitial();
    }

    public void InvalidateViews()
    {
        for (int i = 0; i < parts.Length; i++)
        {
            int card = i / 3, part = i % 3 + 1;
            parts[i].sprite = CardsList.GetCardSprite(card, part);
            parts[i].color = CardsList.GetCard(card + 1, part) > 0 ? ownedColor : missingColor;
        }
        for (int i = 0; i < names.Length; i++)
        {
            names[i].text = Localizator.s("card_name" + (i + 1));
        }
    }
}
