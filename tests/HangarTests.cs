// Localisation, weapon catalogue, inventory, upgrade line, top panel, popup, weapon list scroll.
using Dordevel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Hangar and menu pieces built in code: localisation, the weapon catalogue, the inventory panel,
/// the upgrade line, scroll dragging, the top panel and popups.
/// </summary>
public class HangarTests
{
    public HangarTests()
    {
        Host.Reset();
        // English is the default here, which the expected "Buy" and "BOUGHT" strings rely on.
        Host.Language = SystemLanguage.English;
    }

    /// <summary>
    /// Creates an object holding T. When a parent is given, SetParent with false keeps the child's
    /// local transform as created.
    /// </summary>
    internal static T Make<T>(string name, Component parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    internal static void AssertClean() => Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Exception"));

    /// <summary>
    /// GameObject.Find only finds active objects, so the named button must be active to be clicked.
    /// </summary>
    internal static void Click(string name) => GameObject.Find(name).GetComponent<Button>().OnPointerClick(new PointerEventData());

    [Fact]
    public void LocalizeText_SetsTranslationOnAwake()
    {
        LocalizeText plain = null, upper = null;
        // The key and the upper flag are set inside Build, so they are in place when the component
        // translates on Awake.
        Host.Build(() =>
        {
            plain = Make<Text>("Plain").gameObject.AddComponent<LocalizeText>();
            plain.text = "buy";
            upper = Make<Text>("Upper").gameObject.AddComponent<LocalizeText>();
            upper.text = "weapon_buyed";
            upper.upper = true;
        });
        // "buy" comes out as "Buy", and with upper set, "weapon_buyed" comes out as "BOUGHT".
        Assert.Equal("Buy", plain.GetComponent<Text>().text);
        Assert.Equal("BOUGHT", upper.GetComponent<Text>().text);
        AssertClean();
    }

    /// <summary>
    /// Russian picks its own column, and German gives the same "Buy" as English. An unknown key
    /// comes back unchanged.
    /// </summary>
    [Theory]
    [InlineData(SystemLanguage.Russian, "buy", "Купить")]
    [InlineData(SystemLanguage.German, "buy", "Buy")]
    [InlineData(SystemLanguage.Russian, "no_such_key", "no_such_key")]
    [InlineData(SystemLanguage.Russian, "key", "key")] // the header row (one-character first column) is not a translation
    public void Localizator_PicksColumnByLanguage(SystemLanguage language, string key, string expected)
    {
        Host.Language = language;
        Assert.Equal(expected, Localizator.s(key));
    }

    [Fact]
    public void WeaponList_LooksUpAndTakesBoughtFromAmmo()
    {
        // Bomb ammo makes index 2 count as bought. Index 2 is the bomb, priced 1500 with a
        // 25-round pack, and the count text ends in ": 25".
        PlayerInfo.SetWeaponAmmo(Constants.Weapons.Bomb, 4);
        WeaponList.Buy(0);
        WeaponList.SetDefaults();
        Assert.True(WeaponList.isBuyed(2));
        Assert.False(WeaponList.isBuyed(0)); // the machine gun's starter ammo is not a bought pack
        Assert.Equal(Constants.Weapons.Bomb, WeaponList.GeCurrentWeapon(2));
        Assert.Equal(1500, WeaponList.GetPrice(2));
        Assert.EndsWith(": 25", WeaponList.GetCountText(2));
        Assert.Equal(25, WeaponList.GetCountInPack(Constants.Weapons.Bomb));
        Assert.Equal(90, WeaponList.GetFlightPrice(Constants.Weapons.AirSupport));
        Assert.Equal(7, WeaponList.GetFlightCount(Constants.Weapons.RocketAuto));
        Assert.Equal(0, WeaponList.GetMenuCount(Constants.Weapons.None));
    }

    [Fact]
    public void InventoryPanel_ShowsAmmoInWarningColourAtZero()
    {
        // One field per catalogue entry, with icons shared so the sprite given to each field can
        // be checked by identity.
        var fields = new HungarInventoryField[WeaponList.GetCount()];
        var icons = new Sprite[fields.Length];
        Host.Build(() =>
        {
            var panel = Make<HungarInventoryPanel>("Inventory");
            panel.FieldsParent = panel.transform;
            panel.NormalColor = Color.white;
            panel.WarningColor = Color.red;
            panel.WeaponIcons = icons;
            for (int i = 0; i < fields.Length; i++)
            {
                icons[i] = new Sprite();
                fields[i] = Make<HungarInventoryField>("Field" + i, panel);
                fields[i].Icon = Make<Image>("Icon", fields[i]);
                fields[i].AmmoCount = Make<Text>("Ammo", fields[i]);
            }
        });
        // The first frame fills the fields. The machine gun's 100 starter rounds show white, and
        // the bomb's 0 shows red.
        Host.Step();
        Assert.Equal("100", fields[0].AmmoCount.text);
        Assert.Equal(Color.white, fields[0].Icon.color);
        Assert.Equal("0", fields[2].AmmoCount.text);
        Assert.Equal(Color.red, fields[2].Icon.color);
        Assert.Same(icons[2], fields[2].Icon.sprite);

        PlayerInfo.SetWeaponAmmo(Constants.Weapons.Bomb, 3);
        // The static Refresh updates the live panel at once, with no frame step: 3 bombs turn the
        // field white.
        HungarInventoryPanel.Refresh();
        Assert.Equal("3", fields[2].AmmoCount.text);
        Assert.Equal(Color.white, fields[2].Icon.color);
        AssertClean();
    }

    /// <summary>
    /// Three points at x = 0, 100 and 200 (y 10), plus a buy button with its price text as a child.
    /// </summary>
    static HungarInnerLine MakeLine()
    {
        HungarInnerLine line = null;
        Host.Build(() =>
        {
            line = Make<HungarInnerLine>("Line");
            line.CompletePoints = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                line.CompletePoints[i] = Make<Image>("Point" + i, line).gameObject;
                line.CompletePoints[i].transform.position = new Vector3(100 * i, 10, 0);
            }
            line.BuyButton = Make<Image>("Buy", line).gameObject;
            line.BuyPrice = Make<Text>("Price", line.BuyButton.transform).gameObject;
        });
        return line;
    }

    [Fact]
    public void InnerLine_SetCompleteLightsPointsAndMovesButton()
    {
        var line = MakeLine();
        // SetComplete(1, …) lights only point 0 and moves the button onto point 1 at (100, 10).
        // The price sits to the right at local x 94.
        line.SetComplete(1, false);
        Assert.True(line.CompletePoints[0].activeSelf);
        Assert.False(line.CompletePoints[1].activeSelf);
        Assert.False(line.CompletePoints[2].activeSelf);
        Assert.Equal(new Vector3(100, 10, 0), line.BuyButton.transform.position);
        Assert.Equal(new Vector3(94f, -23.7f, 0), line.BuyPrice.transform.localPosition);
    }

    [Fact]
    public void InnerLine_LastSlotPutsPriceLeftAndFullLineKeepsButton()
    {
        var line = MakeLine();
        // On the last slot, point 2, the price flips to the left at local x -34.
        line.SetComplete(2, true);
        Assert.Equal(new Vector3(200, 10, 0), line.BuyButton.transform.position);
        Assert.Equal(new Vector3(-34f, -23.7f, 0), line.BuyPrice.transform.localPosition);

        // With all 3 complete every point is lit, and the button stays on the last point with the
        // price back on the right.
        line.SetComplete(3, false);
        Assert.True(line.CompletePoints[2].activeSelf);
        Assert.Equal(new Vector3(200, 10, 0), line.BuyButton.transform.position);
        Assert.Equal(new Vector3(94f, -23.7f, 0), line.BuyPrice.transform.localPosition);
    }

    [Fact]
    public void MoveScroll_DragsWeaponListClampedToUnitRange()
    {
        MoveScroll move = null;
        ScrollRect scroll = null;
        Host.Build(() =>
        {
            var weapons = Make<StageWeaponController>("StageWeapons");
            weapons.Scroll = scroll = weapons.gameObject.AddComponent<ScrollRect>();
            weapons.WeaponInner = Make<Image>("WeaponInner", weapons).gameObject;
            weapons.WeaponInner.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 1000);
            move = Make<MoveScroll>("Drag", weapons);
        });
        // WeaponInner is 1000 high, and each 100 px of drag changes the position by 0.1. Dragging
        // down 100 from y 500 gives 0.5 + 0.1 = 0.6. Dragging to y -500 would give 1.5, clamped to
        // 1, and dragging to y 1200 would give -0.2, clamped to 0.
        scroll.verticalNormalizedPosition = 0.5f;
        move.OnBeginDrag(new PointerEventData { position = new Vector2(0, 500) });
        move.OnDrag(new PointerEventData { position = new Vector2(0, 400) });
        Assert.Equal(0.6f, scroll.verticalNormalizedPosition, 4);
        move.OnDrag(new PointerEventData { position = new Vector2(0, -500) });
        Assert.Equal(1f, scroll.verticalNormalizedPosition);
        move.OnDrag(new PointerEventData { position = new Vector2(0, 1200) });
        Assert.Equal(0f, scroll.verticalNormalizedPosition);
        AssertClean();
    }

    [Fact]
    public void TopPanel_ShowsBalancesAndCountsToNewValues()
    {
        Example.Scenes.Register();
        // 12345 money shows as "12.3K", and fuel shows as CurrentFuel over 20.
        PlayerInfo.Add(PlayerInfo.Param.Money, 12345);
        PlayerInfo.Add(PlayerInfo.Param.PremiumMoney, 999);
        PlayerInfo.Add(PlayerInfo.Param.Fuel, 2);
        PlayerInfo.Set("CurrentFuel", 3);
        TopPanel.Show();
        var bar = Object.FindObjectOfType<TopPanel>();
        Assert.Equal("12.3K", bar.money.text);
        Assert.Equal("999", bar.wings.text);
        Assert.Equal("3/20", bar.fuel.text);

        // Both counters take about a second and are halfway at 0.5 s. Money goes from 12345 to
        // 13345 and reads 12.8K midway. Premium runs from 999 straight to the value 5 and reads
        // 502 midway.
        TopPanel.CountMoney(1000);
        TopPanel.CountPremium(5, false);
        Host.Run(0.5f);
        Assert.Equal("12.8K", bar.money.text);
        Assert.Equal("502", bar.wings.text);
        Host.Run(0.6f);
        Assert.Equal("13.3K", bar.money.text);
        Assert.Equal("5", bar.wings.text);
        TopPanel.Hide();
        Assert.False(bar.gameObject.activeSelf);
        AssertClean();
    }

    [Fact]
    public void Popup_ShowsTwoButtonsAndRunsTheClickedOne()
    {
        Example.Scenes.Register();
        string got = null;
        PopupBuilder.Create().SetTitle("Shop").SetText("Buy fuel?")
            .SetFirstButton("Buy", () => got = "buy", new Sprite(), "100").SetAdsIcon(true)
            .SetSecondButton("Later", () => got = "later").Show();
        var popup = Object.FindObjectOfType<Popup>();
        Assert.Equal("Shop", popup.title.text);
        Assert.Equal("Buy fuel?", popup.text.text);
        Assert.False(popup.closeButton.activeSelf);
        // A button given a value and icon right-aligns its label. One without them centres its
        // label and hides the value and the ads icon.
        Assert.Equal(TextAnchor.MiddleRight, popup.button1.label.alignment);
        Assert.Equal("100", popup.button1.value.text);
        Assert.True(popup.button1.icon.gameObject.activeSelf);
        Assert.True(popup.button1.adsIcon.gameObject.activeSelf);
        Assert.Equal(TextAnchor.MiddleCenter, popup.button2.label.alignment);
        Assert.False(popup.button2.value.gameObject.activeSelf);
        Assert.False(popup.button2.adsIcon.gameObject.activeSelf);

        // Without a close button, tapping the background leaves the popup up.
        Click("PopupBackground");
        Assert.True(Popup.IsVisible());
        Click("PopupButton2");
        Assert.Equal("later", got);
        Assert.False(Popup.IsVisible());
        // A popup shown from inside a button's action stays visible with the new text, so the
        // click's own closing does not undo it.
        PopupBuilder.Create().SetFirstButton("A", () => PopupBuilder.Create().SetText("B").Show()).Show();
        Click("PopupButton1");
        Assert.Equal((true, "B"), (Popup.IsVisible(), popup.text.text));
        AssertClean();
    }

    [Fact]
    public void Popup_OneButtonLayoutClosesByCloseButtonOrBackground()
    {
        Example.Scenes.Register();
        int closed = 0;
        var builder = PopupBuilder.Create().SetText("Info").SetFirstButton("OK").SetCloseButton(true, () => closed++);
        builder.Show();
        var popup = Object.FindObjectOfType<Popup>();
        // An unset title is hidden, and the single button is centred with a pivot x of 0.5.
        Assert.False(popup.title.gameObject.activeSelf);
        Assert.False(popup.button2.gameObject.activeSelf);
        Assert.Equal(0.5f, popup.button1.GetComponent<RectTransform>().pivot.x);
        // A button with no action leaves the popup open.
        Click("PopupButton1");
        Assert.True(Popup.IsVisible());
        Click("PopupClose");
        Assert.Equal(1, closed);
        Assert.False(Popup.IsVisible());
        // The same builder can be shown again. Background taps close it and call the close action
        // until SetCanBackgroundClose(false).
        builder.Show();
        Click("PopupBackground");
        Assert.Equal(2, closed);
        Assert.False(Popup.IsVisible());
        builder.SetCanBackgroundClose(false).Show();
        Click("PopupBackground");
        Assert.True(Popup.IsVisible());
        Click("PopupClose");
        Assert.Equal(3, closed);
    }

    [Fact]
    public void Popup_TwoButtonsWithCloseEnabledShowAndCloseIt()
    {
        Example.Scenes.Register();
        bool closed = false;
        PopupBuilder.Create().SetFirstButton("A").SetSecondButton("B").Show(); // hides the close button
        PopupBuilder.Create().SetFirstButton("Yes", () => { }).SetSecondButton("No", () => { })
            .SetCloseButton(true, () => closed = true).Show();
        // With two buttons, the first button's pivot x is 0.
        Assert.Equal(0f, Object.FindObjectOfType<Popup>().button1.GetComponent<RectTransform>().pivot.x);
        Click("PopupClose");
        Assert.True(closed);
        Assert.False(Popup.IsVisible());
    }
}
