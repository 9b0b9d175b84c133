/*
 * Drives the first fight tutorial as a timed chain of steps started by Invoke with method names.
 * Autopilot phases, where controls are off and the joystick is steered toward point1 to point5,
 * alternate with phases where the player has control and sees a hint. The order is: Init,
 * EnableControls after 5 s, the first joystick change, CorrectCourse after 2 s, CorrectCourse2
 * after 12 s, ShowShot after 10 s, a poll until the tank is gone, CorrectCourse3 after 10 s,
 * ShowShot2 after 7 s, and a poll until the helicopter is gone. Both polls repeat every half
 * second and end with CancelInvoke.
 */
using UnityEngine;

/// <summary>
/// Обучалка. Тут по порядку выяпняються для ивсех компонетов элементы управления.
/// </summary>
public class TutorialContoller : ITutorialContoller
{
    public Transform point1;
    public Transform point2;
    public Transform point3;
    public Transform point4;
    public Transform point5;

    public GameObject tank, helicopter;

    public GameObject switchBtn;

    public TutorialHighlight tutorial { get; private set; }
    public override void Init()
    {
        // The highlight is cached for the later steps, which show or hide it.
        tutorial = WorldManager.instance.fightUI.GetTutorial();

        Invoke("EnableControls", 5);

        WorldManager.instance.fightUI.SetControlEnabled(false);

        WorldManager.instance.fightUI.SetMessage(Localizator.s("autopilot"));

        WorldManager.instance.fightUI.GetJoystick().SetTarget(point1.position);
        // Ammo is cleared at the start and refilled only in ShowShot2.
        PlayerInfo.ResetAmmo();
        WorldManager.instance.fightUI.ReadAmmo();
    }

    // первый элемент управления  - показываем где был джойстик, сбрасываем цель и даём игроку управление дроном.
    void EnableControls()
    {
        // показываем подсказку
        tutorial.Show(new Vector2(203, 195), Vector2.one * 1.5f, Localizator.s("tutorial_fight_1"), TutorialHighlight.Direction.FromRight);

        WorldManager.instance.fightUI.SetControlEnabled(true);
        WorldManager.instance.fightUI.SetMessage(null);


        WorldManager.instance.fightUI.GetJoystick().ResetTarget();
        // The drone stands still until the player moves the joystick.
        WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(false);

        // как только игрок отжал джойстик
        WorldManager.instance.fightUI.GetJoystick().SetOnChanged(() =>
        {
            // The handler unsubscribes itself, so it runs only once.
            WorldManager.instance.fightUI.GetJoystick().SetOnChanged(null);
            tutorial.Hide();

            WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(true);
            Invoke("CorrectCourse", 2);
        });

        Analytics.LogEvent("tutorial_6");
    }

    // второй элемент обучения - приводим дрон в порядок
    void CorrectCourse()
    {
        // The machine gun gets OnFireUp before control is taken away; CheckIsTarget1Died does the
        // same before its autopilot phase.
        WorldManager.instance.GetDrone().GetMachineGun().OnFireUp();

        // исправлять координаты
        WorldManager.instance.fightUI.SetControlEnabled(false);
        WorldManager.instance.fightUI.SetMessage(Localizator.s("autopilot"));
        WorldManager.instance.fightUI.GetJoystick().SetTarget(point1.position);
        // CorrectCourse2 then switches the target to point2 and schedules ShowShot.
        Invoke("CorrectCourse2", 12);
    }

    void CorrectCourse2()
    {
        WorldManager.instance.fightUI.GetJoystick().SetTarget(point2.position);
        Invoke("ShowShot", 10);
    }
    // третий элемент - заставляем игрока выстрелить по первой цели 
    void ShowShot()
    {
        WorldManager.instance.fightUI.GetJoystick().ResetTarget();


        WorldManager.instance.fightUI.SetControlEnabled(true);

        WorldManager.instance.fightUI.SetMessage(null);


        // показываем подсказку
        tutorial.Show(new Vector2(1050, 120), Vector2.one, Localizator.s("tutorial_fight_2"), TutorialHighlight.Direction.FromLeft);

        // The drone stays stopped until the tank check succeeds.
        WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(false);

        InvokeRepeating("CheckIsTarget1Died", .5f, .5f);

        Analytics.LogEvent("tutorial_7");
    }

    //  четвёртый элемент - ждём пока первая цель будет уничтожена
    void CheckIsTarget1Died()
    {
        // Unity reports a destroyed object as null, so this passes once the tank is destroyed, or
        // if it was never assigned.
        if (tank == null)
        {
            // показываем стрелку на 2 цель и автоматически облетаем
            tutorial.Hide();

            WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(true);
            // This stops the repeating check along with any other pending invoke on this
            // component.
            CancelInvoke();

            WorldManager.instance.fightUI.GetJoystick().SetTarget(point3.position);
            WorldManager.instance.fightUI.SetControlEnabled(false);
            WorldManager.instance.fightUI.SetMessage(Localizator.s("autopilot"));
            WorldManager.instance.GetDrone().GetMachineGun().OnFireUp();
            Invoke("CorrectCourse3", 10);
        }
    }

    void CorrectCourse3()
    {
        WorldManager.instance.fightUI.GetJoystick().SetTarget(point4.position);


        Invoke("ShowShot2", 7);
    }


    // пятй элемент - заставляем игрока выстрелить по второй цели 
    void ShowShot2()
    {
        WorldManager.instance.fightUI.GetJoystick().ResetTarget();

        WorldManager.instance.fightUI.SetControlEnabled(true);

        WorldManager.instance.fightUI.SetMessage(null);

        // This is the only ammo refill here: 10 simple rockets, while Bomb is selected and the
        // hint then points at switchBtn.
        PlayerInfo.SetWeaponAmmo(Constants.Weapons.RocketSimple, 10);
        WorldManager.instance.fightUI.ReadAmmo();
        WorldManager.instance.fightUI.SetWeapon(Constants.Weapons.Bomb);
        WorldManager.instance.fightUI.UpdateUI();

        WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(false);
        // Polling starts before the hint, so destroying the helicopter ends the step even if the
        // hint sequence has not finished.
        InvokeRepeating("CheckIsTarget2Died", .5f, .5f);

        // показываем Подсказку
        tutorial.Show(new Vector2(1140, 305), Vector2.one * 1.0f, Localizator.s("tutorial_fight_3"), TutorialHighlight.Direction.FromLeft, switchBtn,
            () =>
            {
                tutorial.Show(new Vector2(1138, 226), Vector2.one * 1.0f, Localizator.s("tutorial_fight_4"), TutorialHighlight.Direction.FromLeft, null, null);
                Analytics.LogEvent("tutorial_9");
            });

        Analytics.LogEvent("tutorial_8");
    }

    void CheckIsTarget2Died()
    {
        if (helicopter == null)
        {
            // показываем стрелку на дроп

            tutorial.Hide();

            // In the last step the autopilot target moves to point5 and the drone resumes; no
            // further step is scheduled.
            WorldManager.instance.fightUI.GetJoystick().SetTarget(point5.position);

            WorldManager.instance.drone.GetComponent<DronePhysics>().SetMoving(true);
            CancelInvoke();
            
            Analytics.LogEvent("tutorial_finished");
        }
    }

    void SetDirectionTarget(Vector3 dir)
    {
        WorldManager.instance.fightUI.GetJoystick().SetTarget(dir);
    }
}
