// The mission scene's start, the drone, its camera, the radar, the fight
// inventory panel and tilt calibration, run in the example's mission scenes.
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static DroneCameraController;

/// <summary>
/// Shared helpers for the fight tests. Reset and Mission prepare a scene, Thing and Park set up
/// contacts at a known point, and Clean, Tap and Sounds inspect or drive the result.
/// </summary>
static class Fight
{
    // A fresh engine; the game's own statics that outlive a scene back to a first run.
    public static void Reset()
    {
        Host.Reset();
        AdPluginTests.FreshSdks();
        // Scene 0 keeps the arrow's scene-5-only enemy mode off until a test sets it. Clearing
        // restartHealthBonus drops any bonus a rewarded restart in an earlier test left pending.
        Constants.currentScene = 0;
        WorldManager.restartHealthBonus = false;
    }

    /// <summary>
    /// Loads the example scene "Mission" plus n, then steps one frame so the scene's start code has
    /// run before the caller reads WorldManager.instance and the drone it wired up.
    /// </summary>
    public static WorldManager Mission(int n)
    {
        Example.Scenes.Register();
        Host.LoadScene("Mission" + n);
        Host.Step();
        return WorldManager.instance;
    }

    /// <summary>
    /// The cast throws if the scene's fightUI is not a FightUIController.
    /// </summary>
    public static FightUIController UI(this WorldManager w) => (FightUIController)w.fightUI;

    // A thing with a collider at a point (a trigger when a pickup or a bullet).
    public static GameObject Thing(string name, Vector3 at, bool trigger = false, int layer = 0)
    {
        var go = new GameObject(name) { layer = layer };
        go.transform.position = at;
        go.AddComponent<SphereCollider>().isTrigger = trigger;
        go.GetComponent<SphereCollider>().radius = 5;
        return go;
    }

    // The drone parked far from the scene's own objects, facing +z.
    public static Vector3 Park(WorldManager w)
    {
        // The drone stops first so it stays where it is put. The far point keeps the scene's own
        // objects out of reach, and identity rotation makes forward +z, which the camera and radar
        // bearings below rely on.
        w.drone.GetComponent<DronePhysics>().SetMoving(false);
        w.drone.transform.position = new Vector3(5000, 50, 5000);
        w.drone.transform.rotation = Quaternion.identity;
        return w.drone.GetPosition();
    }

    /// <summary>
    /// Fails on any log line starting with "Exception" or "Error". HangarTests' AssertClean checks
    /// only for "Exception".
    /// </summary>
    public static void Clean() => Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));

    /// <summary>
    /// Calls the button's click handler directly with an empty event, so no raycast decides whether
    /// the tap lands.
    /// </summary>
    public static void Tap(GameObject button) => button.GetComponent<Button>().OnPointerClick(new PointerEventData());

    /// <summary>
    /// Counts the clips named name in the SoundManager's played list. Gives 0 when no SoundManager
    /// object exists.
    /// </summary>
    public static int Sounds(string name) =>
        GameObject.Find("SoundManager")?.GetComponent<AudioSource>().played.Count(c => c.name == name) ?? 0;
}

public class FightTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so every test starts from Fight.Reset.
    /// </summary>
    public FightTests()
    {
        Fight.Reset();
    }

    [Fact]
    public void MissionStart_JoinsDroneStickCameraAndLabelsAndStartsTheTutorial()
    {
        // The same chosen drone 8 gives Speed 700 in mission 2 but 500 here, so the tutorial
        // mission flies its own drone.
        PlayerPrefs.SetFloat("currentdrone", 8);
        var w = Fight.Mission(1);
        var ui = w.UI();
        var physics = w.drone.GetComponent<DronePhysics>();
        Assert.True(WorldManager.IsReady() && WorldManager.isTutorial);
        Assert.Equal(100, w.drone.GetParam(DroneParam.MaxHealth));
        Assert.Equal(500, physics.Speed);
        Assert.Same(ui.joystick, physics.joystick);
        Assert.Equal(CamType.Main, w.droneCamera.GetCurrentCam());
        // Every target, every enemy and the AddCard object must carry a TargetLabel clone child.
        var labelled = w.targets.Concat(w.GetEnemiesGO()).Append(Object.FindObjectOfType<AddCard>().gameObject);
        Assert.All(labelled, t => Assert.NotNull(t.transform.Find("TargetLabel(Clone)")));
        // In the tutorial the joystick steers toward point1 while the player's controls stay
        // hidden.
        Assert.Equal(w.GetComponent<TutorialContoller>().point1.position, ui.joystick.target);
        Assert.True(ui.joystick.hasTarget && !ui.controls.activeSelf);
        Assert.Equal(Localizator.s("autopilot"), ui.message.text);

        // Over 2 seconds the autopilot carries the drone more than 60 units, while the camera
        // stays within 30 units of it.
        var start = w.drone.GetPosition();
        Host.Run(2);
        Assert.True((w.drone.GetPosition() - start).magnitude > 60);
        Assert.True((w.droneCamera.transform.position - w.drone.GetPosition()).magnitude < 30);
        Fight.Clean();
    }

    [Fact]
    public void MissionStart_OutsideTutorialsFliesTheChosenDrone_ARewardedVideoOnTheFailScreenRestartsWithTheBonusOnce()
    {
        PlayerPrefs.SetFloat("currentdrone", 8);
        var w = Fight.Mission(2);
        Assert.False(WorldManager.isTutorial);
        Assert.Equal(700, w.drone.GetComponent<DronePhysics>().Speed);
        Assert.False(w.UI().joystick.hasTarget);
        Dordevel.DordevelLocator.getPlugin().Init();
        // 200 damage is enough to destroy the drone, and 0.6 s lets the fail screen with its video
        // button appear.
        w.DroneHit(200);
        Host.Run(0.6f);
        var video = w.missionFail.showVideoButton;
        Advertisement.Result = ShowResult.Skipped;
        Fight.Tap(video);                          // Unity Ads, skipped: the fail screen stays
        Host.Step();
        // Unity's overloaded == makes a destroyed WorldManager equal null, so this also proves the
        // skipped video did not reload the scene.
        Assert.True(w != null && video.activeInHierarchy);
        Fight.Tap(video);                          // Tapjoy: rewarded
        Host.Run(0.1f);
        // The rewarded restart reloads the scene, so the new instance is read rather than w. The
        // bonus lifts mission 2's normal 200 max health to 300, and the next plain load is back at
        // 200, so the bonus is used once.
        Assert.Equal((300f, 300f), (WorldManager.instance.drone.GetParam(DroneParam.Health), WorldManager.instance.drone.GetParam(DroneParam.MaxHealth)));
        Assert.Equal(200, Fight.Mission(2).drone.GetParam(DroneParam.MaxHealth));
        Fight.Clean();
    }

    [Fact]
    public void Drone_BulletHitsExplodePickupsPayAndRepairAndLossReturnsToTheMainCamera()
    {
        var w = Fight.Mission(2);
        var at = Fight.Park(w);
        // A layer-10 trigger bullet of 30 damage at the drone's point leaves 100 - 30 = 70 health.
        // The bullet is deactivated, the health bar shows 0.7 and a clone of the first explosion
        // prefab appears.
        var bullet = Fight.Thing("Bullet", at, true, 10);
        bullet.AddComponent<BulletController>().damage = 30;
        Host.Run(0.05f);
        Assert.Equal(70, w.drone.GetParam(DroneParam.Health));
        Assert.False(bullet.activeSelf);
        Assert.Equal(0.7f, w.UI().healthBar.fillAmount, 3);
        Assert.NotNull(GameObject.Find(w.explosions.prefabs[0].name + "(Clone)"));

        float money = PlayerInfo.Get(PlayerInfo.Param.Money);
        // A money pickup pays 250, and a health pickup brings 70 back to the full 100. Both
        // pickups are destroyed on contact.
        var coin = Fight.Thing("Coin", at, true);
        coin.AddComponent<CollectableItem>().Type = CollectableItem.CollectableItemType.Money;
        var repair = Fight.Thing("Repair", at, true);
        repair.AddComponent<CollectableItem>().Type = CollectableItem.CollectableItemType.Health;
        Host.Run(0.05f);
        Assert.Equal(money + 250, PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.Equal(100, w.drone.GetParam(DroneParam.Health));
        Assert.True(coin == null && repair == null);

        // Switching to the front view before the lethal hit shows that losing the drone forces the
        // Main view back.
        w.droneCamera.ToggleCam();
        w.DroneHit(200);
        Host.Step();
        Assert.True(!w.drone.gameObject.activeSelf && w.missionFail.gameObject.activeSelf);
        Assert.Equal(CamType.Main, w.droneCamera.GetCurrentCam());
        // The extra half second lets any errors from the frames after the loss reach the log
        // before Clean.
        Host.Run(0.5f);
        Fight.Clean();
    }

    [Fact]
    public void Drone_OnlyLayer10BulletsHurtAndDisablingItReturnsToTheMainCamera()
    {
        var w = Fight.Mission(2);
        // A trigger on layer 0 neither hurts the drone nor gets deactivated.
        var stray = Fight.Thing("Stray", Fight.Park(w), true);
        stray.AddComponent<BulletController>().damage = 30;
        Host.Run(0.05f);
        Assert.Equal(100, w.drone.GetParam(DroneParam.Health));
        Assert.True(stray.activeSelf);

        w.droneCamera.ToggleCam();
        Assert.Equal(CamType.Front, w.droneCamera.GetCurrentCam());
        // Disabling the drone while the Front view is active brings back the Main camera at depth
        // 2 and active.
        w.drone.gameObject.SetActive(false);
        Assert.Equal(CamType.Main, w.droneCamera.GetCurrentCam());
        Assert.Equal(2, w.droneCamera.GetCamera().depth);
        Assert.True(w.droneCamera.GetCamera().gameObject.activeSelf);
    }

    [Fact]
    public void Camera_CyclesByDepthAndAutoTargetsTheFarthestAheadWithItsLabel()
    {
        var w = Fight.Mission(2);
        var cam = w.droneCamera;
        // Each view reports its own depth: Front 0, Bottom 1, Main 2. Moving on from Front
        // deactivates the Front camera's object.
        Fight.Tap(GameObject.Find("CameraButton"));
        var front = cam.GetCamera();
        Assert.Equal((CamType.Front, 0f, true), (cam.GetCurrentCam(), front.depth, front.gameObject.activeSelf));
        cam.ToggleCam();
        Assert.Equal((CamType.Bottom, 1f, false), (cam.GetCurrentCam(), cam.GetCamera().depth, front.gameObject.activeSelf));
        cam.SetMainCam();
        Assert.Equal((CamType.Main, 2f), (cam.GetCurrentCam(), cam.GetCamera().depth));

        var at = Fight.Park(w);
        // Both things are straight ahead on +z, the target at 100 and the enemy at 300. The
        // farther one wins, and only its label is shown.
        var near = Fight.Thing("Near", at + new Vector3(0, 0, 100));
        var far = Fight.Thing("Far", at + new Vector3(0, 0, 300));
        w.targets.Add(near);
        w.GetEnemiesGO().Add(far);
        Host.Step();
        Assert.Same(far, cam.isTarget());
        Assert.True(far.transform.Find("TargetLabel(Clone)").gameObject.activeSelf);
        Assert.False(near.transform.Find("TargetLabel(Clone)").gameObject.activeSelf);
        Fight.Clean();
    }

    [Fact]
    public void Camera_WithoutADroneWaits_ThenFollowsTheOneItIsGiven()
    {
        var w = Fight.Mission(2);
        var (drone, cam) = (w.drone, new GameObject("Rig").AddComponent<DroneCameraController>());
        // The rig gets an "arrow" child because the camera works with a child of that name, as the
        // arrow test shows.
        new GameObject("arrow").transform.SetParent(cam.transform);
        Host.Step();
        w.drone = null;
        cam.SetDrone(null);                        // returns though the main view can't be reached
        w.drone = drone;
        cam.SetDrone(drone);
        var at = Fight.Park(w);
        Host.Run(5);
        // After 5 seconds the new rig has come to within 1 unit of the parked drone it was given.
        Assert.True(Vector3.Distance(at, cam.transform.position) < 1);
        Fight.Clean();
    }

    [Fact]
    public void Camera_DropsAnAutoTargetLessThan50Ahead()
    {
        var w = Fight.Mission(2);
        var at = Fight.Park(w);
        var close = Fight.Thing("Close", at + new Vector3(0, 0, 100));
        w.targets.Add(close);
        Host.Step();
        Assert.Same(close, w.droneCamera.isTarget());
        // Moving the target from 100 to 40 ahead, under 50, drops it as the auto target and hides
        // its label.
        close.transform.position = at + new Vector3(0, 0, 40);
        Host.Step();
        Assert.Null(w.droneCamera.isTarget());
        Assert.False(close.transform.Find("TargetLabel(Clone)").gameObject.activeSelf);
    }

    // The arrow lies along the look direction, so its up axis points at what it shows.
    [Fact]
    public void Camera_ArrowShowsTutorialObjectsThenTargetsAndEnemiesOnlyInScene5()
    {
        var w = Fight.Mission(2);
        var at = Fight.Park(w);
        var arrow = w.droneCamera.transform.Find("arrow");
        var goal = Fight.Thing("Goal", at + new Vector3(-100, 0, 0));
        var target = Fight.Thing("Target", at + new Vector3(50, 20, 100));
        var enemy = w.GetEnemiesGO().First();
        // Tutorial objects take priority, and the goal lies to the left on -x. The targets list is
        // cleared so the placed target, ahead and above, is the only one.
        w.gameObject.AddComponent<Tutorial01Contoller>().tutorialList.Add(goal);
        w.targets.Clear();
        w.targets.Add(target);
        Host.Step();
        Assert.True(Vector3.Angle(arrow.up, goal.transform.position - at) < 1);
        Object.Destroy(goal);
        Host.Run(0.05f);
        Assert.True(Vector3.Angle(arrow.up, target.transform.position - at) < 1);
        Object.Destroy(target);
        Host.Run(0.05f);
        // With no tutorial object and no target left, the arrow hides. Enemies only bring it back
        // once currentScene is 5.
        Assert.False(arrow.gameObject.activeSelf);
        Constants.currentScene = 5;
        Host.Step();
        Assert.True(arrow.gameObject.activeSelf);
        Assert.True(Vector3.Angle(arrow.up, enemy.transform.position - at) < 1);
        Fight.Clean();
    }

    [Fact]
    public void Radar_PlacesMarksByBearingAndDistancePinnedAtTheBorder()
    {
        var w = Fight.Mission(2);
        var at = Fight.Park(w);
        var radar = w.UI().radar;
        var rect = radar.GetComponent<RectTransform>().rect;
        // r is 90% of the radar's half width. y is divided by aspect so marks keep to a non-square
        // rect.
        float r = rect.width / 2 * 0.9f, aspect = rect.width / rect.height;
        RectTransform Mark(Vector3 offset, bool enemy, bool card)
        {
            w.UI().AddLabel(Fight.Thing("T", at + offset), enemy, card, false);
            return (RectTransform)radar.transform.GetChild(radar.transform.childCount - 1);
        }
        // A friend 100 to the right lands at x = 0.5r. An enemy 400 ahead is pinned at the border
        // (0, r / aspect), and its 30 of height has no effect. A card 424 away at 225° is pinned
        // at (-r·√0.5, -r·√0.5 / aspect).
        var friend = Mark(new Vector3(100, 0, 0), false, false);
        var enemy = Mark(new Vector3(0, 30, 400), true, false);
        var card = Mark(new Vector3(-300, 0, -300), false, true);
        Host.Run(0.15f);
        Assert.Equal(0.5f * r, friend.anchoredPosition.x, 2);
        Assert.Equal(0, friend.anchoredPosition.y, 2);
        Assert.Equal(0, enemy.anchoredPosition.x, 2);
        Assert.Equal(r / aspect, enemy.anchoredPosition.y, 2);
        Assert.Equal(-r * Mathf.Sqrt(0.5f), card.anchoredPosition.x, 2);
        Assert.Equal(-r * Mathf.Sqrt(0.5f) / aspect, card.anchoredPosition.y, 2);
        Fight.Clean();
    }

    [Fact]
    public void Radar_SoundsOncePerEnemyEnteringTheForwardViewAndHidesGoneMarks()
    {
        var w = Fight.Mission(2);
        var at = Fight.Park(w);
        var radar = w.UI().radar;
        // The enemy starts behind. Each move from behind to in front, here twice and on both
        // sides, plays target_radar once more.
        var enemy = Fight.Thing("Enemy", at + new Vector3(0, 0, -100));
        w.UI().AddLabel(enemy, true, false, false);
        var mark = radar.transform.GetChild(radar.transform.childCount - 1).gameObject;
        Host.Run(0.3f);
        int before = Fight.Sounds("target_radar");
        enemy.transform.position = at + new Vector3(30, 0, 100);
        Host.Run(0.5f);
        Assert.Equal(before + 1, Fight.Sounds("target_radar"));
        enemy.transform.position = at + new Vector3(30, 0, -100);
        Host.Run(0.2f);
        enemy.transform.position = at + new Vector3(-30, 0, 150);
        Host.Run(0.2f);
        Assert.Equal(before + 2, Fight.Sounds("target_radar"));
        // Once its object is destroyed, the enemy's mark is hidden.
        Object.Destroy(enemy);
        Host.Run(0.2f);
        Assert.False(mark.activeSelf);
    }

    [Fact]
    public void InventoryPanel_ColoursFieldsByAmmoMarksTheCurrentOneFadesInAndHides()
    {
        var w = Fight.Mission(2);
        var inv = w.UI().inventory;
        var group = inv.GetComponent<CanvasGroup>();
        // After ResetAmmo only two weapons have ammo. Field 2 is the bomb and shows SelectedColor
        // as the current weapon despite having ammo. Field 3, the one other field with ammo, stays
        // normal, and empty fields show WarningColor.
        PlayerInfo.ResetAmmo();
        PlayerInfo.SetWeaponAmmo(Constants.Weapons.RocketSimple, 5);
        PlayerInfo.SetWeaponAmmo(Constants.Weapons.Bomb, 2);
        w.fightUI.ReadAmmo();
        w.fightUI.SetWeapon(Constants.Weapons.Bomb);
        var colors = Enumerable.Range(0, 7).Select(i => inv.FieldsParent.GetChild(i).GetComponent<Image>().color).ToArray();
        Assert.Equal(new[] { inv.WarningColor, inv.WarningColor, inv.SelectedColor, inv.NormalColor, inv.WarningColor, inv.WarningColor, inv.WarningColor }, colors);
        // The panel's alpha fades in over under 0.8 s, holds at 1 at least until 1.5 s, and is 0
        // by 2.7 s.
        Host.Run(0.3f);
        Assert.InRange(group.alpha, 0.2f, 0.8f);
        Host.Run(0.5f);
        Assert.Equal(1, group.alpha);
        Host.Run(0.7f);
        Assert.Equal(1, group.alpha);
        Host.Run(1.2f);
        Assert.Equal(0, group.alpha);
        Fight.Clean();
    }

    [Fact]
    public void AccelCalibrate_PausesThenCalibratesThroughTheFightUIAndResumes()
    {
        var w = Fight.Mission(2);
        Fight.Tap(GameObject.Find("CalibrateOpen"));
        var window = GameObject.Find("CalibrateWindow");
        // Opening the calibration window pauses the game.
        Assert.Equal(0, Time.timeScale);
        // The step lets the host's new acceleration be read. Calibrate then stores that reading as
        // the FightUI's accelerometer calibration, resumes time and closes the window.
        Host.Acceleration = new Vector3(0.1f, -0.5f, -0.8f);
        Host.Step();
        Fight.Tap(GameObject.Find("Calibrate"));
        Assert.Equal(new Vector3(0.1f, -0.5f, -0.8f), w.fightUI.GetAccel().calibration);
        Assert.Equal(1, Time.timeScale);
        Assert.False(window.activeSelf);
    }
}
