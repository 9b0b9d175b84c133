// CardsWindow's screen and card rules, NewCardWindow.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from a reset host with English as the language, so card names read in English.
/// </summary>
public class CardsTests
{
    public CardsTests()
    {
        Host.Reset();
        Host.Language = SystemLanguage.English;
    }

    /// <summary>
    /// Marks all three parts of a card owned.
    /// </summary>
    static void OpenCard(int card)
    {
        for (int part = 1; part <= 3; part++) CardsList.SetCard(card, part);
    }

    [Fact]
    public void CreateCard_OrigGivesFirstUnownedPart()
    {
        // Card 1 is complete and card 2 has part 1, so the first unowned part is (2, 2). It is
        // stored, returned again by GetCardNum and flagged as new.
        OpenCard(1);
        CardsList.SetCard(2, 1);
        var card = CardsWindow.CreateCard(true);
        Assert.Equal(new KeyValuePair<int, int>(2, 2), card);
        Assert.Equal(card, CardsWindow.GetCardNum());
        Assert.Equal(1, CardsList.GetCard(2, 2));
        Assert.True(CardsList.NewCard);
    }

    [Fact]
    public void CreateCard_NoneWhenAllOpened()
    {
        for (int card = 1; card <= 8; card++) OpenCard(card);
        // (-1, -1) is returned when all 8 cards × 3 parts are owned, for both argument forms.
        Assert.Equal(new KeyValuePair<int, int>(-1, -1), CardsWindow.CreateCard(true));
        Assert.Equal(new KeyValuePair<int, int>(-1, -1), CardsWindow.CreateCard(false, true));
    }

    [Fact]
    public void CreateCard_MissionCompleteAlwaysGivesAndAddsACard()
    {
        for (int i = 0; i < 23; i++) // fewer than the 24 parts, so never all owned
        {
            // The second argument forces a card on every call, and each one returned is recorded
            // as owned.
            var card = CardsWindow.CreateCard(false, true);
            Assert.InRange(card.Key, 1, 8);
            Assert.InRange(card.Value, 1, 3);
            Assert.True(CardsList.GetCard(card.Key, card.Value) > 0);
        }
    }

    /// <summary>
    /// The share of plain CreateCard() calls that return a card.
    /// </summary>
    static double DropRate(int rolls)
    {
        int got = 0;
        for (int i = 0; i < rolls; i++)
            if (CardsWindow.CreateCard().Key != -1) got++;
        return (double)got / rolls;
    }

    [Fact]
    public void CreateCard_ChanceIsRaisedByCardsFourToSixAndRollAddsNothing()
    {
        // The base rate is about 0.2, and with cards 4 to 6 complete it is about 0.35. The
        // tolerance of ±0.03 leaves room for chance over 5000 rolls.
        Assert.InRange(DropRate(5000), 0.17, 0.23);
        OpenCard(4);
        OpenCard(5);
        OpenCard(6);
        Assert.InRange(DropRate(5000), 0.32, 0.38);
        // 9 = the three opened cards × 3 parts. The thousands of rolls added no cards.
        Assert.Equal(9, Enumerable.Range(1, 8).Sum(c => Enumerable.Range(1, 3).Sum(p => CardsList.GetCard(c, p))));
    }

    [Fact]
    public void AddCard_SecondCopyIsADuplicate()
    {
        // AddCard returns true only for a part already owned. Only a first copy sets NewCard, and
        // a copy raises the count to 2.
        Assert.False(CardsWindow.AddCard(2, 1));
        Assert.True(CardsList.NewCard);
        CardsList.NewCard = false;
        Assert.True(CardsWindow.AddCard(2, 1));
        Assert.False(CardsList.NewCard);
        Assert.Equal(2, CardsList.GetCard(2, 1));
    }

    [Theory]
    [InlineData(7, 600f)]
    [InlineData(8, 700f)]
    public void AddCard_CompletingCardSevenOrEightSwitchesDrone(int card, float speed)
    {
        // The drone keeps speed 500 until all three parts of card 7 or 8 are owned. Completing
        // card 7 gives 600 and card 8 gives 700, while GetDroneInfo(true) stays at 500.
        CardsWindow.AddCard(card, 1);
        CardsWindow.AddCard(card, 3);
        Assert.Equal(500f, PlayerInfo.GetDroneInfo(false).speed);
        CardsWindow.AddCard(card, 2);
        Assert.Equal(speed, PlayerInfo.GetDroneInfo(false).speed);
        Assert.Equal(500f, PlayerInfo.GetDroneInfo(true).speed);
    }

    [Fact]
    public void NewCardWindow_PausesAndTurnsCardToEndAngle()
    {
        Example.Scenes.Register();
        // Card 2 part 3 is shown as "Hunter 3/3". The window pauses time, and the card turns from
        // a side angle to about 0 over the run.
        NewCardWindow.Show(new KeyValuePair<int, int>(2, 3));
        var window = Object.FindObjectOfType<NewCardWindow>();
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Hunter 3/3", window.CardName.text);
        Host.Run(0.5f);
        Assert.InRange(window.CardImage.transform.localEulerAngles.y, 30, 80);
        Host.Run(5);
        Assert.InRange(window.CardImage.transform.localEulerAngles.y, 0, 1);

        HangarTests.Click("NewCardClose");
        Assert.False(window.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
        HangarTests.AssertClean();
    }

    [Fact]
    public void CardsWindow_ShowPausesAndLightsOwnedParts()
    {
        Example.Scenes.Register();
        Host.LoadScene("UI");
        Host.Step();
        Host.Step();
        CardsWindow.AddCard(2, 1);
        HangarTests.Click("CardsButton");
        var cards = Object.FindObjectOfType<WindowCardsController>();
        Assert.Equal(0, Time.timeScale);
        // Parts are laid out three per card, so card 2 part 1 is index (2−1)×3+0 = 3, and index 4
        // (part 2) is missing. Opening the window also clears NewCard and logs cards_open.
        Assert.Equal(cards.ownedColor, cards.parts[3].color);
        Assert.Equal(cards.missingColor, cards.parts[4].color);
        Assert.Equal("Hunter", cards.names[1].text);
        Assert.False(CardsList.NewCard);
        Assert.Contains("Analytics: cards_open", Host.Logs);

        HangarTests.Click("CardsClose");
        Assert.False(cards.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("Analytics: cards_close", Host.Logs);
        HangarTests.AssertClean();
    }
}
