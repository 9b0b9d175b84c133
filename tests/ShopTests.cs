// ShopWindow in the hangar, packs bought through the billing stand-in, the fuel popup.
using System.Linq;
using Billing;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test starts from a reset host with the UI scene loaded and English texts. Purchases fail
/// unless a test sets PayPurchases.
/// </summary>
public class ShopTests
{
    readonly GameObject screen;

    public ShopTests()
    {
        Host.Reset();
        Host.Language = SystemLanguage.English;
        // Payment is off by default, so only tests that turn it on get goods from a pack.
        BillingStore.PayPurchases = false;
        Example.Scenes.Register();
        Host.LoadScene("UI");
        // The buyer's game object is the window that the Show calls open and ShopClose hides.
        screen = ShopWindow.instance.buyer.gameObject;
        // Two frames run before any test acts, so the loaded scene's objects have finished their
        // start-up.
        Host.Step();
        Host.Step();
    }

    static void Click(string name) => HangarTests.Click(name);

    [Theory]
    [InlineData(Constants.ShopStages.Money)]
    [InlineData(Constants.ShopStages.Premium)]
    [InlineData(Constants.ShopStages.Fuel)]
    public void ShowOpensTheStagePanelAndLogsIt(Constants.ShopStages stage)
    {
        Assert.False(screen.activeSelf);
        // The stage is first set to a different value, so the panel check proves that the Show
        // call set it rather than finding it already set.
        Constants.shopStage = stage == Constants.ShopStages.Money ? Constants.ShopStages.Fuel : Constants.ShopStages.Money;
        if (stage == Constants.ShopStages.Money) ShopWindow.ShowMoney();
        else if (stage == Constants.ShopStages.Premium) ShopWindow.ShowPremium();
        else ShopWindow.ShowFuel();
        Assert.True(screen.activeSelf);
        var panels = screen.GetComponent<WindowShopController>().stagePanels;
        // The stage's enum value indexes stagePanels: only that panel is active and the other two
        // are hidden.
        Assert.Equal(new[] { 0, 1, 2 }.Select(i => i == (int)stage), panels.Select(p => p.activeSelf));
        Assert.Contains("Analytics: shop_open shop_stage=" + stage, Host.Logs);
        // Price and amount labels are filled in whichever stage is shown.
        Assert.Equal("$0.99", ShopWindow.instance.buyer.prices[6].text);
        Assert.Equal("30", ShopWindow.instance.buyer.amounts[8].text);
        HangarTests.AssertClean();
    }

    [Fact]
    public void CloseHidesRunsCallbackAndClicks()
    {
        bool closed = false;
        // The first argument is the close callback. ShopClose runs it, hides the window and plays
        // the click sound.
        ShopWindow.ShowMoney(() => closed = true);
        Click("ShopClose");
        Assert.True(closed);
        Assert.False(screen.activeSelf);
        Assert.Equal("click", GameObject.Find("SoundManager").GetComponent<AudioSource>().clip.name);
        Assert.Contains("Analytics: shop_close", Host.Logs);
        HangarTests.AssertClean();
    }

    [Fact]
    public void PaidPackAddsItsAmountAndRunsSuccess()
    {
        BillingStore.PayPurchases = true;
        bool ok = false, fail = false;
        ShopWindow.ShowPremium(null, () => ok = true, () => fail = true);
        Click("Pack4");
        // Premium money starts at zero, so it equals the pack's amount; the top panel and the log
        // show 300.
        Assert.Equal(MoneyList.GetAdd(4), PlayerInfo.Get(PlayerInfo.Param.PremiumMoney));
        Assert.True(ok);
        Assert.False(fail);
        Assert.Equal("300", Object.FindObjectOfType<Dordevel.TopPanel>().wings.text);
        Assert.Contains("Analytics: shop_buy PremiumMoney=300", Host.Logs);
        HangarTests.AssertClean();
    }

    [Fact]
    public void UnpaidPackAddsNothingAndRunsFail()
    {
        bool ok = false, fail = false;
        ShopWindow.ShowMoney(null, () => ok = true, () => fail = true);
        // With payment off, the pack adds no money, runs the fail callback and leaves the shop
        // open.
        Click("Pack1");
        Assert.Equal(0, PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.False(ok);
        Assert.True(fail);
        Assert.True(screen.activeSelf);
        HangarTests.AssertClean();
    }

    [Fact]
    public void PlayWithTooLittleFuelShowsMissingFuel_WithEnoughTakesIt()
    {
        PlayerInfo.Set("CurrentFuel", 3);
        // Mission 2 costs 5 fuel here: a tank of 3 leaves 2 missing, and a tank of 7 leaves 2
        // after starting.
        Click("Play2");
        // The popup title is set one frame after the click.
        Host.Step();
        Assert.Equal("Not enough fuel: 2 missing", GameObject.Find("FuelTitle").GetComponent<Text>().text);
        Assert.Contains("Analytics: end_fuel_show", Host.Logs);
        Click("FuelClose");
        Assert.Null(GameObject.Find("FuelPopup"));
        Assert.Contains("Analytics: end_fuel_close", Host.Logs);
        // Closing the popup does not start a scene load.
        Assert.Null(Object.FindObjectOfType<SceneLoading>());
        PlayerInfo.Set("CurrentFuel", 7);
        Click("Play2");
        // The Play2 button sets currentScene to 1.
        Assert.Equal((2, 1), (PlayerInfo.Get(PlayerInfo.Param.CurrentFuel), Constants.currentScene));
        Assert.NotNull(Object.FindObjectOfType<SceneLoading>());
        HangarTests.AssertClean();
    }

    [Fact]
    public void FuelShopButtonOpensFuelShopWithTheThreeCallbacks()
    {
        BillingStore.PayPurchases = true;
        int closed = 0;
        bool shopClosed = false, bought = false;
        // The arguments are the popup close, shop close and purchase callbacks, in that order.
        EndFuelWindow.Show(() => closed++, () => shopClosed = true, () => bought = true);
        Host.Step();
        Click("FuelShop");
        // FuelShop runs the popup close callback once, removes the popup and opens the shop at the
        // Fuel stage.
        Assert.Equal(1, closed);
        Assert.Null(GameObject.Find("FuelPopup"));
        Assert.True(screen.activeSelf);
        Assert.Equal(Constants.ShopStages.Fuel, Constants.shopStage);
        Click("Pack7");
        Assert.True(bought);
        // Fuel starts at 10 here, and the pack's amount is added on top.
        Assert.Equal(10 + MoneyList.GetAdd(7), PlayerInfo.Get(PlayerInfo.Param.CurrentFuel));
        Click("ShopClose");
        Assert.True(shopClosed);
        HangarTests.AssertClean();
    }
}
