/*
 * Runs the final tutorial step. It fills ammo for the seven weapons listed here, selects
 * Explosive, pauses the fight and shows a popup. Either popup button resumes the game and shows
 * the message to destroy every target.
 */
using UnityEngine;

/// <summary>
/// Последнее обучение - даётся полный боезапас всех видов вооружения.
/// И предлагается уничтожить все цели на уровне.
/// </summary>
public class Tutorial06Contoller : ITutorialContoller
{
    public TutorialHighlight tutorial { get; private set; }
    public override void Init()
    {

        // Ammo is reset first and then set per weapon. ReadAmmo afterwards makes the fight UI pick
        // up the new amounts.
        PlayerInfo.ResetAmmo();

         PlayerInfo.SetWeaponAmmo(Constants.Weapons.RocketSimple, 100);

         PlayerInfo.SetWeaponAmmo(Constants.Weapons.RocketAuto, 100);

         PlayerInfo.SetWeaponAmmo(Constants.Weapons.Shotgun, 200);

         PlayerInfo.SetWeaponAmmo(Constants.Weapons.Explosive, 999);

         PlayerInfo.SetWeaponAmmo(Constants.Weapons.Bomb, 75);

         PlayerInfo.SetWeaponAmmo(Constants.Weapons.Electromagnet, 20);

         PlayerInfo.SetWeaponAmmo(Constants.Weapons.AirSupport, 20);

        WorldManager.instance.fightUI.ReadAmmo();

        WorldManager.instance.fightUI.SetWeapon(Constants.Weapons.Explosive);
        WorldManager.instance.fightUI.UpdateUI();

        // The game stays paused until a popup button calls SetText, which resumes it.
        WorldManager.instance.fightUI.PauseGame();

        Dordevel.Popup.Show(
            Dordevel
            .PopupBuilder
            .Create()
            .SetText(Localizator.s("tutorial_repeatskills"))
                .SetCloseButton(true, () =>
                        {
                            SetText();                         
                        })
                .SetFirstButton(Localizator.s("tutor_ui_5"), () =>
                {                    
                    SetText();
                })
            );
    }

    /// <summary>
    /// The close button and the first button both call this, so both end the pause the same way.
    /// </summary>
    void SetText()
    {
        WorldManager.instance.fightUI.ResumeGame();
        WorldManager.instance.fightUI.SetMessage(Localizator.s("tutorial_killalltoend"));
    }
}
