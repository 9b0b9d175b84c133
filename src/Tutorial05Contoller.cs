/*
 * Runs the marker tutorial step. The drone flies on autopilot toward point1 with no weapon for
 * five seconds. The player then gets rocket and air support ammo, control returns, and a hint
 * points at the weapon switch button. After the hint's callback, a second hint appears and a
 * half-second poll waits for a MarkerController to exist in the scene, which resumes drone
 * movement and ends the step. ShowShot and CheckIsShooted run only through Invoke by name.
 */
using UnityEngine;

/// <summary>
/// Для того что бы выбрать боезапас ставиться метка
/// </summary>
public class Tutorial05Contoller : ITutorialContoller
{
    public GameObject switchBtn;


    public Transform point1;

    
    private WindowPauseController pauseWindow;


    public TutorialHighlight tutorial { get; private set; }
    public override void Init()
    {
        // The highlight is cached here because ShowShot and CheckIsShooted use it later.
        tutorial = WorldManager.instance.fightUI.GetTutorial();


        Invoke("ShowShot", 5);
        WorldManager.instance.fightUI.SetControlEnabled(false);

        WorldManager.instance.fightUI.SetMessage(Localizator.s("autopilot"));

        WorldManager.instance.fightUI.GetJoystick().SetTarget(point1.position);
        // Ammo is cleared and the weapon set to None, so the step starts with no weapon selected.
        PlayerInfo.ResetAmmo();
        WorldManager.instance.fightUI.ReadAmmo();
        WorldManager.instance.fightUI.SetWeapon(Constants.Weapons.None);
        WorldManager.instance.fightUI.UpdateUI();
    }
    /// <summary>
    /// Показываем подсказки по выбору оружия
    /// </summary>
    void ShowShot()
    {

        PlayerInfo.SetWeaponAmmo(Constants.Weapons.RocketSimple, 100);
        PlayerInfo.SetWeaponAmmo(Constants.Weapons.AirSupport, 30);
        WorldManager.instance.fightUI.SetWeapon(Constants.Weapons.RocketSimple);
        // ReadAmmo and UpdateUI follow the ammo change, so the fight UI shows the new counts.
        WorldManager.instance.fightUI.ReadAmmo();
        WorldManager.instance.fightUI.UpdateUI();

        WorldManager.instance.fightUI.GetJoystick().ResetTarget();

        WorldManager.instance.fightUI.SetControlEnabled(true);

        WorldManager.instance.fightUI.SetMessage(null);

        // The drone stays still while the hints are on screen, until a marker appears.
        WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(false);

        // показываем Подсказку
        tutorial.Show(new Vector2(1140, 305), Vector2.one * 1.0f, Localizator.s("tutorial_chooseair"), TutorialHighlight.Direction.FromLeft, switchBtn,
            () =>
            {
                Analytics.LogEvent("tutorial_setmarker");

                tutorial.Show(new Vector2(1138, 226), Vector2.one * 1.0f, Localizator.s("tutorial_setmarker"), TutorialHighlight.Direction.FromLeft, null, null);

                // The poll starts only after the first hint's callback has run.
                InvokeRepeating("CheckIsShooted", .5f, .5f);
            });
    }
    /// <summary>
    /// Если стрельнули , то даём отреагировать.
    /// </summary>
    void CheckIsShooted()
    {
        if (FindObjectOfType<MarkerController>() != null)
        {
            WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(true);
            tutorial.Hide();
            // CancelInvoke with no arguments stops every pending invoke on this component,
            // including this repeating check.
            CancelInvoke();

            Analytics.LogEvent("tutorial_airstrikemade");

            WorldManager.instance.fightUI.SetMessage(Localizator.s("tutorial_killall"));
        }
    }
}
