// The mission's end, card pickups, scene loading and the enemies' radius gizmos.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FightSceneTests
{
    public FightSceneTests()
    {
        // Each test starts from a fresh fight setup.
        Fight.Reset();
    }

    // The window waits inactive under the fight UI.
    static MissionCompleteController Complete() =>
        Object.FindObjectOfType<FightUIController>().transform.Find("MissionComplete").GetComponent<MissionCompleteController>();

    /// <summary>
    /// The result windows are every child of the panel, in sibling order.
    /// </summary>
    static List<MissionCompleteWindow> Windows(MissionCompleteController mc) =>
        Enumerable.Range(0, mc.panel.transform.childCount).Select(i => mc.panel.transform.GetChild(i).GetComponent<MissionCompleteWindow>()).ToList();

    /// <summary>
    /// Adds up the counts of every part of every card, so duplicates count too.
    /// </summary>
    static int CardsOwned() =>
        Enumerable.Range(1, CardsList.GetCount()).Sum(c => Enumerable.Range(1, 3).Sum(p => CardsList.GetCard(c, p)));

    static GameObject Card(Vector3 at, int card, int part)
    {
        var go = Fight.Thing("Card", at, true);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<AddCard>().Init(new KeyValuePair<int, int>(card, part));
        return go;
    }

    [Fact]
    public void MissionComplete_PaysBonusesShowsAWindowEachThenCardsThenTheFinalScreenAndGoesToTheHangar()
    {
        var w = Fight.Mission(2);
        var mc = Complete();
        var bonuses = w.bonuses.GetActiveBonuses();
        int money = (int)PlayerInfo.Get(PlayerInfo.Param.Money), premium = (int)PlayerInfo.Get(PlayerInfo.Param.PremiumMoney);
        int cards = CardsOwned();
        mc.gameObject.SetActive(true);
        // Turning the controller on pays the active bonuses at once. The summary shows the old
        // money plus the bonus total in green.
        Assert.Equal(money + bonuses.Sum(b => b.money), PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.Equal(premium + bonuses.Sum(b => b.premium), PlayerInfo.Get(PlayerInfo.Param.PremiumMoney));
        Assert.Equal(money + "+<color=green>" + bonuses.Sum(b => b.money) + "</color>", mc.summaryMoney.text);
        var windows = Windows(mc);
        // One window per active bonus, plus one for the cards.
        Assert.Equal(bonuses.Count + 1, windows.Count);
        Assert.Equal(bonuses.Select(b => b.name), windows.Take(bonuses.Count).Select(x => x.title.text));

        // The first window appears within 2.1 s, and the Next button only after about another
        // second. Each Next hides the current window and shows the next one about a second later.
        Host.Run(2.1f);
        Assert.True(windows[0].gameObject.activeSelf && !mc.nextButton.activeSelf);
        Host.Run(1);
        for (int i = 1; i < windows.Count; i++)
        {
            Assert.True(mc.nextButton.activeSelf);
            mc.OnNextClicked();
            Assert.False(windows[i - 1].gameObject.activeSelf);
            Host.Run(1.1f);
            Assert.True(windows[i].gameObject.activeSelf);
        }
        Assert.All(windows.Last().cardNames, n => Assert.NotEmpty(n.text));
        // The cards window names its cards and adds three parts to the collection.
        Assert.Equal(cards + 3, CardsOwned());
        Assert.False(mc.finalScreen.activeSelf);
        // Next on the last window opens the final screen within 0.6 s, and GoHangar loads the UI
        // scene.
        mc.OnNextClicked();
        Host.Run(0.6f);
        Assert.True(mc.finalScreen.activeSelf);
        mc.GoHangar();
        Host.Step();
        Assert.Equal("UI", SceneManager.GetActiveScene().name);
        Fight.Clean();
    }

    [Fact]
    public void MissionComplete_InATutorialOffersNoCards()
    {
        // Mission 1 is a tutorial: only the bonus windows are shown, there is no cards window, and
        // the card count stays the same.
        var w = Fight.Mission(1);
        var mc = Complete();
        int cards = CardsOwned();
        mc.gameObject.SetActive(true);
        var windows = Windows(mc);
        Assert.Equal(w.bonuses.GetActiveBonuses().Count, windows.Count);
        Assert.DoesNotContain(windows, x => x.name.Contains("ResultCards"));
        Host.Run(3.1f);
        foreach (var x in windows.Skip(1))
        {
            mc.OnNextClicked();
            Host.Run(1.1f);
        }
        mc.OnNextClicked();
        Host.Run(0.6f);
        Assert.True(mc.finalScreen.activeSelf);
        Assert.Equal(cards, CardsOwned());
    }

    [Fact]
    public void CardPickup_InACardMissionShowsTheNewCardThenTheCollectedMessage()
    {
        var w = Fight.Mission(2);
        // A card bonus mission.
        w.missionController.missionType = Constants.CARD_BONUS;
        var at = Fight.Park(w);
        // Placed where Fight.Park set the drone, so the drone takes it within 0.05 s.
        var card = Card(at, 2, 1);
        Host.Run(0.05f);
        // Unity's == reports a destroyed object as null, which confirms the pickup was destroyed.
        Assert.True(card == null);
        Assert.Equal(1, CardsList.GetCard(2, 1));
        Assert.Equal(1, Fight.Sounds("upgrade"));
        var window = Object.FindObjectOfType<NewCardWindow>();
        // The new card window pauses time and shows the name GetCardName(1, 1) gives for card (2,
        // 1).
        Assert.Equal(CardsList.GetCardName(1, 1), window.CardName.text);
        Assert.Equal(0, Time.timeScale);
        window.Hide();

        // A second copy opens no window. It shows the card_collected message, which hides again
        // after about 2 s.
        Card(at, 2, 1);
        Host.Run(0.05f);
        Assert.Equal(2, CardsList.GetCard(2, 1));
        Assert.False(window.gameObject.activeSelf);
        Assert.Equal(Localizator.s("card_collected"), w.UI().message.text);
        Host.Run(2.1f);
        Assert.False(w.UI().message.gameObject.activeSelf);
        Fight.Clean();
    }

    [Fact]
    public void CardPickup_OutsideCardMissionsOnlyAddsTheCardAndOnlyTheDroneLayerTakesIt()
    {
        var w = Fight.Mission(2);
        // Mission type 0 is not a card mission, so a pickup only adds the card.
        w.missionController.missionType = 0;
        var at = Fight.Park(w);
        var card = Card(at, 3, 2);
        // This card is 200 units away, and the Rigidbody body on it does not take it. The result
        // shows that only the drone layer picks cards up.
        var other = Card(at + new Vector3(200, 0, 0), 3, 3);
        var body = Fight.Thing("Body", other.transform.position);
        body.AddComponent<Rigidbody>();
        Host.Run(0.05f);
        Assert.True(card == null && other != null);
        Assert.Equal((1, 0), (CardsList.GetCard(3, 2), CardsList.GetCard(3, 3)));
        Assert.Null(Object.FindObjectOfType<NewCardWindow>());
        Assert.Empty(w.UI().message.text);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SceneLoading_FillsTheBarWhileLoadingTheHangarThenTheCurrentMission()
    {
        Example.Scenes.Register();
        Host.LoadScene("Start");
        var bar = Object.FindObjectOfType<StartSceneLoading>().loadingBar;
        var fills = new List<float>();
        // The start scene fills its bar by 0.3 on each step: 0, 0.3, 0.6, 0.9. The next step opens
        // the UI scene.
        for (int i = 0; i < 4; i++)
        {
            Host.Step();
            fills.Add(bar.fillAmount);
        }
        Assert.Equal(new[] { 0, 0.3f, 0.6f, 0.9f }, fills.Select(f => Mathf.Round(f * 10) / 10));
        Host.Step();
        Assert.Equal("UI", SceneManager.GetActiveScene().name);

        // Play3 loads Mission3 through SceneLoading, and its bar is partly filled partway through
        // the load.
        Fight.Tap(GameObject.Find("Play3"));
        bar = Object.FindObjectOfType<SceneLoading>().loadingBar;
        Host.Run(0.05f);
        Assert.InRange(bar.fillAmount, 0.2f, 0.7f);
        Host.Run(0.05f);
        Assert.Equal("Mission3", SceneManager.GetActiveScene().name);
        Fight.Clean();
    }

    [Fact]
    public void Gizmos_DrawTheRadiiOfTowersShootingEnemiesAndVehicles()
    {
        GameObject tower = null, heli = null, truck = null;
        // Each RadiusGizmos draws one sphere at its object's position, with the radius taken from
        // the tower's or enemy's attackRadius or the vehicle's stopRadius.
        Host.Build(() =>
        {
            tower = new GameObject("Tower");
            tower.transform.position = new Vector3(10, 0, 0);
            tower.AddComponent<MachineGunTower>().attackRadius = 120;
            heli = new GameObject("Heli");
            heli.transform.position = new Vector3(0, 40, 0);
            heli.AddComponent<ShootingEnemyController>().attackRadius = 80;
            truck = new GameObject("Truck");
            truck.AddComponent<VechicleController>().stopRadius = 30;
            foreach (var go in new[] { tower, heli, truck })
                go.AddComponent<RadiusGizmos>();
        });
        Assert.Equal(new[] { (new Vector3(10, 0, 0), 120f) }, Host.DrawGizmosSelected(tower).Select(g => (g.center, g.radius)));
        Assert.Equal(new[] { (new Vector3(0, 40, 0), 80f) }, Host.DrawGizmosSelected(heli).Select(g => (g.center, g.radius)));
        Assert.Equal(new[] { (Vector3.zero, 30f) }, Host.DrawGizmosSelected(truck).Select(g => (g.center, g.radius)));
    }

    [Fact]
    public void Gizmos_SkipZeroRadiiAndDrawEachKindOnOneObject()
    {
        // The tower's attackRadius stays at its default of 0 and is skipped. The enemy's and
        // vehicle's radii are both drawn, in that order.
        var go = new GameObject("Mixed");
        go.AddComponent<MachineGunTower>();
        go.AddComponent<ShootingEnemyController>().attackRadius = 50;
        go.AddComponent<VechicleController>().stopRadius = 20;
        go.AddComponent<RadiusGizmos>();
        Assert.Equal(new[] { 50f, 20f }, Host.DrawGizmosSelected(go).Select(g => g.radius));
    }
}
