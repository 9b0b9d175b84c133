// The tutorials of the example's Mission1, Mission5 and Mission6, driven frame by frame.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Each test resets the fight, loads a mission and drives its tutorial by running game time in
/// seconds; the durations match the waits the tutorials need.
/// </summary>
public class TutorialTests
{
    public TutorialTests()
    {
        Fight.Reset();
    }

    // The player pushes the stick once the first hint shows; the autopilot then flies to the first shot.
    static void ToFirstShot(FightUIController ui)
    {
        Host.Run(5.1f);
        // A drag 500 pixels right of the stick's centre pushes it fully to the right.
        ui.joystick.OnDrag(new PointerEventData { position = (Vector2)ui.joystick.transform.position + Vector2.right * 500 });
        ui.joystick.OnPointerUp(new PointerEventData());
        // 5.1 plus 24.5 seconds brings the flight to the second hint, as in the main test.
        Host.Run(24.5f);
    }

    [Fact]
    public void Tutorial1_FliesAutopilotShowsHintsWaitsForTankThenHelicopterAndGivesRockets()
    {
        var w = Fight.Mission(1);
        var ui = w.UI();
        var t = w.GetComponent<TutorialContoller>();
        var stick = ui.joystick;
        // After 5.1 s the first hint is up, the stick is under player control and no autopilot
        // target is set.
        Host.Run(5.1f);
        Assert.True(ui.controls.activeSelf && ui.tutorial.gameObject.activeSelf && !stick.hasTarget);
        Assert.Equal(Localizator.s("tutorial_fight_1"), ui.tutorial.text.text);
        Assert.Contains("stick", ui.tutorial.text.text);
        var held = w.drone.GetPosition();
        Host.Run(0.5f);
        // The drone does not move while the hint waits for input.
        Assert.Equal(held, w.drone.GetPosition());
        stick.OnDrag(new PointerEventData { position = (Vector2)stick.transform.position + Vector2.right * 500 });
        // The 500-pixel drag gives x = 1 to three decimals.
        Assert.Equal(1, stick.value.x, 3);
        // The drag hides the hint at once.
        Assert.False(ui.tutorial.gameObject.activeSelf);
        Host.Run(2.5f);                            // still held when the controls hide: let go
        // When the autopilot takes over, the stick value is zeroed even though the drag never
        // ended.
        Assert.True(stick.hasTarget && !ui.controls.activeSelf && stick.value == Vector2.zero);
        // The autopilot's first target is point1.
        Assert.Equal(t.point1.position, stick.target);

        Host.Run(22);
        // 22 s later the second hint is up and control returns to the player.
        Assert.True(ui.controls.activeSelf && ui.tutorial.gameObject.activeSelf && !stick.hasTarget);
        Assert.Equal(Localizator.s("tutorial_fight_2"), ui.tutorial.text.text);
        Object.Destroy(t.tank);
        // Object.Destroy takes effect at the end of the frame; 0.6 s gives the tutorial time to
        // see the tank gone.
        Host.Run(0.6f);
        Assert.False(ui.tutorial.gameObject.activeSelf || ui.controls.activeSelf);
        Assert.Equal(t.point3.position, stick.target);

        Host.Run(17.5f);
        // After the next flight leg the tutorial has granted 10 simple rockets and no bombs.
        Assert.Equal(10, ui.GetAmmo()[(int)Constants.Weapons.RocketSimple]);
        Assert.Equal(0, ui.GetAmmo()[(int)Constants.Weapons.Bomb]);
        Assert.Equal(Localizator.s("tutorial_fight_3"), ui.tutorial.text.text);
        // Tapping the switch selects rockets, so the ammo label shows their 10, and the fourth
        // hint follows.
        Fight.Tap(t.switchBtn);
        Assert.Equal("10", ui.ammoText.text);
        Assert.Equal(Localizator.s("tutorial_fight_4"), ui.tutorial.text.text);
        Object.Destroy(t.helicopter);
        Host.Run(0.6f);
        Assert.False(ui.tutorial.gameObject.activeSelf);
        Assert.True(stick.hasTarget);
        // Losing the helicopter sends the autopilot on to point5.
        Assert.Equal(t.point5.position, stick.target);
        Fight.Clean();
    }

    [Fact]
    public void Tutorial1_KeepsWaitingForTheTankWhenTheHelicopterGoesFirst()
    {
        var w = Fight.Mission(1);
        var ui = w.UI();
        var t = w.GetComponent<TutorialContoller>();
        ToFirstShot(ui);
        Object.Destroy(t.helicopter);
        // Destroying the helicopter first does not advance the tutorial: 5 s later it still shows
        // the tank hint with the autopilot off.
        Host.Run(5);
        Assert.True(ui.tutorial.gameObject.activeSelf && !ui.joystick.hasTarget);
        Assert.Equal(Localizator.s("tutorial_fight_2"), ui.tutorial.text.text);
        Object.Destroy(t.tank);
        Host.Run(0.6f);
        Assert.Equal(t.point3.position, ui.joystick.target);
        Host.Run(18);
        Assert.Equal(10, ui.GetAmmo()[(int)Constants.Weapons.RocketSimple]);
        // With the helicopter already gone, no hint follows the rocket grant and the autopilot
        // goes straight to point5.
        Assert.False(ui.tutorial.gameObject.activeSelf);
        Assert.Equal(t.point5.position, ui.joystick.target);
    }

    [Fact]
    public void Tutorial5_FliesAutopilotThenGivesAmmoHintsTheSwitchAndWaitsForAMarker()
    {
        var w = Fight.Mission(5);
        var ui = w.UI();
        var t = w.GetComponent<Tutorial05Contoller>();
        // Mission 5 starts on autopilot towards point1, with hidden controls and no ammo.
        Assert.True(ui.joystick.hasTarget && !ui.controls.activeSelf);
        Assert.Equal(t.point1.position, ui.joystick.target);
        Assert.All(ui.GetAmmo(), a => Assert.Equal(0, a));
        Host.Run(5.1f);
        // At 5.1 s the tutorial grants 100 simple rockets and 30 air support and hands control
        // back.
        Assert.Equal(100, ui.GetAmmo()[(int)Constants.Weapons.RocketSimple]);
        Assert.Equal(30, ui.GetAmmo()[(int)Constants.Weapons.AirSupport]);
        Assert.True(ui.controls.activeSelf && !ui.joystick.hasTarget);
        Assert.Equal(Localizator.s("tutorial_chooseair"), ui.tutorial.text.text);
        // The seventh inventory field keeps its normal colour at this point.
        Assert.Equal(ui.inventory.NormalColor, ui.inventory.FieldsParent.GetChild(6).GetComponent<UnityEngine.UI.Image>().color);
        Fight.Tap(t.switchBtn);
        // After the switch the label shows the 30 air support.
        Assert.Equal("30", ui.ammoText.text);
        Assert.Equal(Localizator.s("tutorial_setmarker"), ui.tutorial.text.text);
        Host.Run(1);
        // The marker hint stays up until a MarkerController exists, which the test creates
        // directly.
        Assert.True(ui.tutorial.gameObject.activeSelf);
        new GameObject("Marker").AddComponent<MarkerController>();
        Host.Run(0.6f);
        Assert.False(ui.tutorial.gameObject.activeSelf);
        Assert.Equal(Localizator.s("tutorial_killall"), ui.message.text);
        var at = w.drone.GetPosition();
        Host.Run(0.2f);
        // After the marker appears, the drone is moving again within 0.2 s.
        Assert.NotEqual(at, w.drone.GetPosition());
        Fight.Clean();
    }

    [Fact]
    public void Tutorial6_GivesFullAmmoPausesWithAPopupAndResumesWithTheMessage()
    {
        var w = Fight.Mission(6);
        var ui = w.UI();
        // Mission 6 loads paused, with a time scale of 0, until its popup is answered.
        Assert.Equal(0, Time.timeScale);
        // Ammo is listed per weapon index, and the label shows the 999 at index 1.
        Assert.Equal(new[] { 0, 999, 200, 75, 100, 100, 20, 20 }, ui.GetAmmo());
        Assert.Equal("999", ui.ammoText.text);
        var popup = Object.FindObjectOfType<Dordevel.Popup>();
        Assert.Equal(Localizator.s("tutorial_repeatskills"), popup.text.text);
        // Button 1 resumes time and shows the closing message.
        popup.ButtonClick(1);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(Localizator.s("tutorial_killalltoend"), ui.message.text);
        Fight.Clean();
    }
}
