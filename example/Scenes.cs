// The scenes and prefabs of the game, built from its own components as the scene files would be, and registered
// with the engine stand-in (Host). Buttons call the scripts' public methods as the scenes wire them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dordevel;
using Dordevel.Purchasing;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    // A scene's stored onClick call with an int argument: it sits on the button, so a prefab's copy calls its
    // own copy of the target.
    public class PersistentCall : MonoBehaviour
    {
        /// <summary>
        /// The component whose public method Run calls by name when the button is clicked.
        /// </summary>
        public MonoBehaviour target;
        public string method;
        public int arg;
        /// <summary>
        /// GetMethod with only a name finds public methods, and it throws if the name is
        /// overloaded. An exception raised inside the method comes back wrapped, and Program.Tap
        /// unwraps it through InnerException before logging. The method needs one parameter that
        /// accepts the boxed int.
        /// </summary>
        public void Run() => target.GetType().GetMethod(method).Invoke(target, new object[] { arg });
    }

    public static class Scenes
    {
        /// <summary>
        /// Public and static so it can be set before any scene loads. Reg writes it into the
        /// private QueueURL field of each scene's DordevelPlugin while that scene is built.
        /// </summary>
        public static string QueueURL = "http://127.0.0.1:9/adqueue.php";

        /// <summary>
        /// Must run before the first scene is loaded, because scenes and prefabs are found by the
        /// names registered here. Only builder delegates are stored, so no object exists until Host
        /// builds a scene. The Contains check keeps a repeated Register from adding the rewarded
        /// zone twice.
        /// </summary>
        public static void Register()
        {
            // AdColony's own configuration of the game's zones: the rewarded one rewards.
            if (!AdColony.Ads.RewardedZones.Contains(AdcolonySettings.Instance.AdcolonyRewardedId)) AdColony.Ads.RewardedZones.Add(AdcolonySettings.Instance.AdcolonyRewardedId);
            Reg("Start", Start);
            Reg("UI", Hangar);
            // The loop copies i into n so each lambda captures its own index. Capturing i would
            // give every mission the loop's final value, Length, and Mission would get no tutorial
            // on index 0, 4 or 5.
            for (int i = 0; i < Constants.missionScenes.Length; i++) { int n = i; Reg(Constants.missionScenes[i], () => Mission(n)); }
            // Both test scene names build the same layout.
            Reg("DordevelAdsTestScene", AdsTest);
            Reg("DordevelAdsTestScene2", AdsTest);
            // These paths are the names the builders and scripts load by. Mission's Resources.Load
            // calls for "Cloud", "TargetLabel", "ResultBonus" and "ResultCards" need the matching
            // entries below.
            Host.RegisterPrefab("UI/TopPanel", TopBar);
            Host.RegisterPrefab("UI/ShopScreen", ShopScreen);
            Host.RegisterPrefab("UI/CardsScreen", CardsScreen);
            Host.RegisterPrefab("UI/FuelPopup", FuelPopup);
            Host.RegisterPrefab("UI/Popup", PopupWindow);
            Host.RegisterPrefab("UI/NewCardWindow", NewCard);
            Host.RegisterPrefab("TargetLabel", () => Make("TargetLabel", null));
            Host.RegisterPrefab("Cloud", () => Make("Cloud", null));
            // The two result prefabs differ only in name and in how many card slots they hold:
            // none for ResultBonus, three for ResultCards.
            Host.RegisterPrefab("ResultBonus", () => Result("ResultBonus", 0));
            Host.RegisterPrefab("ResultCards", () => Result("ResultCards", 3));
        }

        // Every scene holds the ad plugin, its queue address pointed at this machine.
        static void Reg(string name, Action build) => Host.RegisterScene(name, () =>
        {
            // The plugin is created before build() runs, so every scene starts with it in place.
            var p = Make<DordevelPlugin>("DordevelPlugin", null);
            // The field is private and set by reflection. If it were renamed, GetField would
            // return null and SetValue would throw on every scene load.
            typeof(DordevelPlugin).GetField("QueueURL", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(p, QueueURL);
            build();
        });

        public static GameObject Make(string name, Transform parent, params Type[] components)
        {
            // The components are attached at construction, in the order given.
            var g = new GameObject(name, components);
            // With worldPositionStays false, the child keeps its local position instead of being
            // moved to hold its world position. A null parent leaves the object at the scene root.
            if (parent != null) g.transform.SetParent(parent, false);
            return g;
        }

        /// <summary>
        /// Creates the object with T as its only extra component and returns that component.
        /// </summary>
        public static T Make<T>(string name, Transform parent) where T : Component => (T)Make(name, parent, typeof(T)).GetComponent(typeof(T));

        public static Button Btn(string name, Transform parent, UnityAction click = null)
        {
            var b = Make(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
            // A null click leaves the button without listeners, for callers that wire it
            // themselves.
            if (click != null) b.onClick.AddListener(click);
            return b;
        }

        /// <summary>
        /// For example, Btn("Play3", ui, start, "Play", 2) makes clicking Play3 call start.Play(2)
        /// through the PersistentCall on the button.
        /// </summary>
        public static Button Btn(string name, Transform parent, MonoBehaviour target, string method, int arg)
        {
            var b = Btn(name, parent);
            var c = b.gameObject.AddComponent<PersistentCall>();
            c.target = target; c.method = method; c.arg = arg;
            b.onClick.AddListener(c.Run);
            return b;
        }

        static void Start()
        {
            // The same Image serves as the visible object and as StartSceneLoading's loadingBar.
            var bar = Make<Image>("LoadingBar", Make("Canvas", null).transform);
            bar.gameObject.AddComponent<StartSceneLoading>().loadingBar = bar;
        }

        static void Hangar()
        {
            var ui = Make("Canvas", null).transform;
            Make("Shop", ui, typeof(ShopWindow));
            Make("Cards", ui, typeof(CardsWindow));
            Make("EndFuel", ui, typeof(EndFuelWindow));
            // The top bar is built directly here, not loaded from its registered prefab path.
            TopBar().transform.SetParent(ui, false);
            var inv = Make<HungarInventoryPanel>("Inventory", ui);
            inv.FieldsParent = Make("Fields", inv.transform).transform;
            inv.WeaponIcons = new Sprite[7];
            inv.NormalColor = Color.white; inv.WarningColor = Color.red;
            for (int i = 0; i < 7; i++)
            {
                var f = Make<HungarInventoryField>("Field" + i, inv.FieldsParent);
                f.Icon = Make<Image>("Icon" + i, f.transform); f.AmmoCount = Make<Text>("AmmoCount" + i, f.transform);
            }
            var list = Make<StageWeaponController>("WeaponList", ui);
            list.Scroll = list.gameObject.AddComponent<ScrollRect>();
            list.WeaponInner = Make("WeaponInner", list.transform, typeof(MoveScroll));
            // The scroll content is the WeaponInner object, 600 wide and 1400 tall.
            list.Scroll.content = list.WeaponInner.GetComponent<RectTransform>();
            list.Scroll.content.sizeDelta = new Vector2(600, 1400);
            var loading = Make("Loading", ui, typeof(Image), typeof(SceneLoading));
            loading.GetComponent<SceneLoading>().loadingBar = loading.GetComponent<Image>();
            // Left inactive. MissionStart holds it in start.loading.
            loading.SetActive(false);
            Btn("ShopButton", ui, () => ShopWindow.ShowMoney());
            Btn("PremiumButton", ui, () => ShopWindow.ShowPremium());
            Btn("FuelButton", ui, () => ShopWindow.ShowFuel());
            Btn("CardsButton", ui, CardsWindow.Show);
            var start = ui.gameObject.AddComponent<MissionStart>();
            start.loading = loading.GetComponent<SceneLoading>();
            // One button per mission, each passing its 0-based index into missionScenes. Tapping
            // Play1 calls start.Play(0).
            for (int i = 0; i < Constants.missionScenes.Length; i++) Btn("Play" + (i + 1), ui, start, "Play", i);
        }

        static GameObject TopBar()
        {
            var t = Make<TopPanel>("TopPanel", null);
            t.money = Make<Text>("Money", t.transform); t.wings = Make<Text>("Wings", t.transform); t.fuel = Make<Text>("Fuel", t.transform);
            return t.gameObject;
        }

        static GameObject ShopScreen()
        {
            var w = Make<WindowShopController>("ShopScreen", null);
            var b = w.gameObject.AddComponent<BuyerManager>();
            w.gameObject.AddComponent<Purchaser>();
            // The panels are made in the order Money, Premium, Fuel, the same order as
            // Constants.ShopStages.
            w.stagePanels = new[] { "MoneyPanel", "PremiumPanel", "FuelPanel" }.Select(n => Make(n, w.transform)).ToArray();
            int count = MoneyList.packs.Length;
            b.amounts = new Text[count]; b.prices = new Text[count];
            for (int i = 0; i < count; i++)
            {
                // Integer division spreads the packs over the three panels. With 6 packs, i*3/6
                // puts packs 0 and 1 on panel 0, 2 and 3 on panel 1, and 4 and 5 on panel 2. With
                // fewer than 3 packs, some panels stay empty.
                var p = Btn("Pack" + i, w.stagePanels[i * 3 / count].transform, b, "Buy", i).transform;
                // Both texts sit under pack button i, so BuyerManager's arrays and the Buy
                // argument share one index.
                b.amounts[i] = Make<Text>("Amount" + i, p); b.prices[i] = Make<Text>("Price" + i, p);
            }
            Btn("ShopClose", w.transform, ShopWindow.Close);
            return w.gameObject;
        }

        static GameObject CardsScreen()
        {
            var w = Make<WindowCardsController>("CardsScreen", null);
            // Three parts per card, in the order WindowCardsController reads them (i / 3 for the
            // card, i % 3 + 1 for the part). Part5 is card index 1, part 3.
            w.parts = Enumerable.Range(0, CardsList.GetCount() * 3).Select(i => Make<Image>("Part" + i, w.transform)).ToArray();
            w.names = Enumerable.Range(0, CardsList.GetCount()).Select(i => Make<Text>("CardName" + i, w.transform)).ToArray();
            Btn("CardsClose", w.transform, CardsWindow.Close);
            return w.gameObject;
        }

        static GameObject FuelPopup()
        {
            var f = Make<FuelWindow>("FuelPopup", null);
            f.Title = Make<Text>("FuelTitle", f.transform);
            Btn("FuelClose", f.transform, f.CloseFuel);
            Btn("FuelShop", f.transform, f.OpenShop);
            return f.gameObject;
        }

        static GameObject PopupWindow()
        {
            var p = Make<Popup>("Popup", null);
            // Popup.ButtonClick gets 0 from the background, 1 and 2 from the two buttons, and 3
            // from the close button.
            Btn("PopupBackground", p.transform, p, "ButtonClick", 0);
            p.panel = Make("PopupPanel", p.transform);
            var pt = p.panel.transform;
            p.title = Make<Text>("PopupTitle", pt); p.text = Make<Text>("PopupText", pt);
            p.closeButton = Btn("PopupClose", pt, p, "ButtonClick", 3).gameObject;
            // Select is lazy. The ToArray below forces both buttons to be built before bs[0] and
            // bs[1] are read.
            var bs = new[] { 1, 2 }.Select(id =>
            {
                var b = Btn("PopupButton" + id, pt, p, "ButtonClick", id).gameObject.AddComponent<ButtonWithIcon>();
                b.label = Make<Text>("PopupButton" + id + "Label", b.transform); b.value = Make<Text>("PopupButton" + id + "Value", b.transform);
                b.icon = Make<Image>("Icon", b.transform); b.adsIcon = Make<Image>("AdsIcon", b.transform);
                return b;
            }).ToArray();
            p.button1 = bs[0]; p.button2 = bs[1];
            return p.gameObject;
        }

        static GameObject NewCard()
        {
            var n = Make<NewCardWindow>("NewCardWindow", null);
            n.CardImage = Make<Image>("CardImage", n.transform);
            n.HeadText = Make<Text>("NewCardHead", n.transform); n.CardName = Make<Text>("NewCardName", n.transform);
            // The card starts at 90 degrees around Y and its base rotation speed is -90 around Y.
            n.StartAngle = new Vector3(0, 90, 0); n.BaseRotateSpeed = new Vector3(0, -90, 0);
            Btn("NewCardClose", n.transform, n.Hide);
            return n.gameObject;
        }

        static GameObject Result(string name, int cards)
        {
            var w = Make<MissionCompleteWindow>(name, null);
            w.title = Make<Text>("ResultTitle", w.transform); w.reward = Make<Text>("ResultReward", w.transform);
            w.cards = Enumerable.Range(0, cards).Select(i => Make<Image>("ResultCard" + i, w.transform)).ToArray();
            // Each name is parented under its card image, so w.cards must be filled first. With 0
            // cards, both arrays are empty.
            w.cardNames = Enumerable.Range(0, cards).Select(i => Make<Text>("ResultCardName" + i, w.cards[i].transform)).ToArray();
            return w.gameObject;
        }

        static GameObject At(string name, Vector3 position, params Type[] components)
        {
            var g = Make(name, null, components);
            g.transform.position = position;
            return g;
        }

        /// <summary>
        /// Builds a mission around one WorldManager whose fields hold the drone, camera rig, fight
        /// UI and result windows. index is the 0-based missionScenes index and decides the
        /// tutorial.
        /// </summary>
        static void Mission(int index)
        {
            var world = Make<WorldManager>("World", null);
            var g = world.gameObject;
            world.explosions = g.AddComponent<ExplosionManager>();
            // Works only because "Cloud" is registered as a prefab in Register.
            world.explosions.prefabs = new[] { Resources.Load<GameObject>("Cloud") };
            world.bonuses = g.AddComponent<BonusesManager>();
            // AddBonuses totals these two to 700 money and 3 premium.
            world.bonuses.bonuses.Add(new BonusesManager.MissionBonus { name = "bonus_complete", money = 500 });
            world.bonuses.bonuses.Add(new BonusesManager.MissionBonus { name = "bonus_nodamage", money = 200, premium = 3 });
            world.missionController = g.AddComponent<MissionController>();
            // Every mission is built as a card mission.
            world.missionController.missionType = Constants.CARD_BONUS;

            var drone = At("Drone", new Vector3(0, 50, 0), typeof(Rigidbody), typeof(SphereCollider), typeof(DronePhysics), typeof(WeaponController), typeof(DroneController));
            drone.layer = 8;
            drone.GetComponent<SphereCollider>().radius = 2;
            world.drone = drone.GetComponent<DroneController>();

            var cam = Make<DroneCameraController>("CameraRig", null);
            Make("arrow", cam.transform);
            string[] cams = { "FrontCamera", "BottomCamera", "MainCamera" };
            // Depths 0, 1 and 2 make MainCamera, with the highest depth, draw last.
            for (int i = 0; i < cams.Length; i++) Make<Camera>(cams[i], cam.transform).depth = i;
            world.droneCamera = cam;

            var ui = Make<FightUIController>("FightUI", null);
            var t = ui.transform;
            ui.accel = ui.gameObject.AddComponent<Accel>();
            ui.controls = Make("Controls", t);
            ui.joystick = Make<Joystick>("Joystick", ui.controls.transform);
            ui.joystick.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
            ui.joystick.transform.position = new Vector3(150, 150, 0);
            var switchBtn = Btn("Switch", ui.controls.transform, ui.SwitchWeapon).gameObject;
            Btn("CameraButton", ui.controls.transform, cam.ToggleCam);
            ui.message = Make<Text>("Message", t);
            ui.healthBar = Make<Image>("Health", t);
            ui.weaponIcon = Make<Image>("WeaponIcon", t);
            ui.ammoText = Make<Text>("Ammo", t);
            // One entry per Weapons value, 8 counting None, all left null.
            ui.weaponButtons = new Sprite[Enum.GetValues(typeof(Constants.Weapons)).Length];
            ui.tutorial = Make<TutorialHighlight>("Highlight", t);
            ui.tutorial.text = Make<Text>("HintText", ui.tutorial.transform);
            ui.tutorial.arrow = Make<RectTransform>("HintArrow", ui.tutorial.transform);
            // The hint, the radar markers and the calibrate window are created inactive.
            ui.tutorial.gameObject.SetActive(false);
            ui.radar = Make<RadarController>("Radar", t);
            ui.radar.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
            GameObject Point(string n) { var p = Make(n, ui.radar.transform); p.SetActive(false); return p; }
            ui.radar.enemyPoint = Point("EnemyPoint"); ui.radar.friendPoint = Point("FriendPoint");
            ui.radar.cardPoint = Point("CardPoint"); ui.radar.autotargetPoint = Point("AutotargetPoint");
            ui.targetLabel = Resources.Load<GameObject>("TargetLabel");
            var inv = Make<FightInventoryPanel>("FightInventory", t);
            // Alpha 0 hides the inventory while the object stays active, so its scripts keep
            // running.
            inv.gameObject.AddComponent<CanvasGroup>().alpha = 0;
            inv.FightUi = ui;
            inv.FieldsParent = Make("Slots", inv.transform).transform;
            // Seven slots, each a Slot image with a SlotIcon image as its child.
            for (int i = 0; i < 7; i++) Make<Image>("SlotIcon" + i, Make<Image>("Slot" + i, inv.FieldsParent).transform);
            inv.NormalColor = Color.white; inv.WarningColor = Color.red; inv.SelectedColor = Color.green;
            ui.inventory = inv;
            var cal = Make<AccelCalibrate>("CalibrateWindow", t);
            Btn("Calibrate", cal.transform, cal.Calibrate);
            Btn("CalibrateOpen", ui.controls.transform, cal.Show);
            cal.gameObject.SetActive(false);
            world.fightUI = ui;

            var tank = At("Tank", new Vector3(0, 0, 300), typeof(SphereCollider));
            // Only the tank goes into world.targets. The helicopter and the tower are placed
            // without being added.
            world.targets.Add(tank);
            var heli = At("Helicopter", new Vector3(100, 60, 300), typeof(SphereCollider), typeof(ShootingEnemyController));
            heli.GetComponent<ShootingEnemyController>().attackRadius = 80;
            At("Tower", new Vector3(-300, 0, 0), typeof(MachineGunTower), typeof(RadiusGizmos)).GetComponent<MachineGunTower>().attackRadius = 120;
            var card = At("Card", new Vector3(300, 40, -300), typeof(SpriteRenderer), typeof(SphereCollider), typeof(AddCard));
            // As a trigger, the card reports contact without blocking the drone.
            card.GetComponent<SphereCollider>().isTrigger = true;
            card.GetComponent<AddCard>().CardParam = new KeyValuePair<int, int>(2, 1);

            var mc = Make<MissionCompleteController>("MissionComplete", t);
            var m = mc.transform;
            mc.missionCompleteText = Make<Animator>("CompleteTitle", m);
            mc.panel = Make("ResultPanel", m);
            mc.finalScreen = Make("FinalScreen", m);
            Btn("HangarButton", mc.finalScreen.transform, mc.GoHangar);
            mc.nextButton = Btn("NextButton", m, mc.OnNextClicked).gameObject;
            mc.summaryMoney = Make<Text>("SummaryMoney", m); mc.summaryPremium = Make<Text>("SummaryPremium", m);
            mc.premiumIcon = Make("PremiumIcon", m);
            // The result windows are instanced from the registered ResultBonus and ResultCards
            // prefabs.
            mc.screenTpl = Resources.Load<GameObject>("ResultBonus"); mc.screenCards = Resources.Load<GameObject>("ResultCards");
            mc.gameObject.SetActive(false);
            var mf = Make<MissionFailController>("MissionFail", t);
            mf.showVideoButton = Btn("VideoButton", mf.transform, world.RestartWithVideo).gameObject;
            Btn("FailHangar", mf.transform, world.GoHangar);
            mf.gameObject.SetActive(false);
            world.missionFail = mf;

            // Point3 is at the drone's start position. Only the tutorials below use these points.
            Vector3[] at = { new Vector3(0, 50, 500), new Vector3(200, 60, 600), new Vector3(0, 50, 0), new Vector3(100, 50, 100), new Vector3(0, 0, 0) };
            var pts = at.Select((p, i) => At("Point" + (i + 1), p).transform).ToArray();
            // Index 0 (Mission1) gets the full tutorial, 4 (Mission5) and 5 (Mission6) get their
            // own controllers, and the other missions get none.
            if (index == 0)
            {
                var tc = g.AddComponent<TutorialContoller>();
                tc.point1 = pts[0]; tc.point2 = pts[1]; tc.point3 = pts[2]; tc.point4 = pts[3]; tc.point5 = pts[4];
                tc.tank = tank; tc.helicopter = heli; tc.switchBtn = switchBtn;
            }
            else if (index == 4)
            {
                var t5 = g.AddComponent<Tutorial05Contoller>();
                // The Mission5 tutorial uses only Point1 and the switch button.
                t5.point1 = pts[0]; t5.switchBtn = switchBtn;
            }
            else if (index == 5) g.AddComponent<Tutorial06Contoller>();
        }

        static void AdsTest()
        {
            var c = Make<EvvovioAdsController>("AdsController", null);
            var t = c.transform;
            c.gameObject.AddComponent<BackPressed>();
            c.textField = Make<Text>("TextField", t);
            c.image = Make<Image>("ButtonImage", t);
            // ButtonText is a child of LoadButton, so the controller can change that button's
            // label.
            c.buttonText = Make<Text>("ButtonText", Btn("LoadButton", t, c.LoadButton).transform);
            Btn("ShowAd", t, c.ShowAd);
            Btn("ToggleBanner", t, c.ToggleBanned);
            Btn("ShowRewarded", t, c.ShowUnity);
            Btn("SendEvent", t, c.SendEvent);
            Btn("LoadScene", t, c.LoadScene);
        }
    }
}
