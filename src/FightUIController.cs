// The fight screen: message line, health bar, current weapon and its ammo, the tutorial hint, the
// stick, tilt calibration, and target labels with their radar marks.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Implements the IFightUI hooks for the fight screen. It caches ammo counts in its own array and
/// shows them only when UpdateUI runs, so changes to the player's ammo appear after ReadAmmo and
/// then UpdateUI.
/// </summary>
public class FightUIController : IFightUI
{
    public TutorialHighlight tutorial;
    public Joystick joystick;
    public Accel accel;
    public GameObject controls;
    public Text message;
    public Image healthBar;
    public Image weaponIcon;
    public Text ammoText;
    public Sprite[] weaponButtons;
    public FightInventoryPanel inventory;
    public RadarController radar;
    public GameObject targetLabel;

    /// <summary>
    /// Ammo per weapon, indexed by the weapon's integer value. The array has one slot per Weapons
    /// name, so the cast indexing relies on the values running from 0 to count-1. SwitchWeapon
    /// treats slot 0 as None.
    /// </summary>
    int[] ammo = new int[Enum.GetValues(typeof(Constants.Weapons)).Length];
    /// <summary>
    /// Starts at None, so UpdateUI before any SetWeapon shows weaponButtons[0] and the None slot's
    /// ammo.
    /// </summary>
    Constants.Weapons weapon = Constants.Weapons.None;

    public override TutorialHighlight GetTutorial()
    {
        return tutorial;
    }

    public override Joystick GetJoystick()
    {
        return joystick;
    }

    public override Accel GetAccel()
    {
        return accel;
    }

    /// <summary>
    /// Returns the cached array itself, so a caller that writes into it changes what UpdateUI shows
    /// next.
    /// </summary>
    public int[] GetAmmo()
    {
        return ammo;
    }

    public override void SetControlEnabled(bool enabled)
    {
        controls.SetActive(enabled);
    }

    public override void SetMessage(string text)
    {
        message.text = text;
        // A null or empty text hides the whole message object, so SetMessage("") clears the line.
        message.gameObject.SetActive(!string.IsNullOrEmpty(text));
    }

    public override void ReadAmmo()
    {
        for (int i = 0; i < ammo.Length; ++i)
            ammo[i] = PlayerInfo.GetWeaponAmmo((Constants.Weapons)i);
    }

    public override void SetWeapon(Constants.Weapons weapon)
    {
        this.weapon = weapon;
        // The inventory panel is optional, and it is never asked to show None.
        if (inventory != null && weapon != Constants.Weapons.None)
            inventory.Show((int)weapon);
    }

    public override void UpdateUI()
    {
        IDrone drone = WorldManager.instance.GetDrone();
        // Image.fillAmount is clamped by Unity to 0..1, so the health share cannot overflow the
        // bar.
        healthBar.fillAmount = drone.GetParam(DroneParam.Health) / drone.GetParam(DroneParam.MaxHealth);
        // weaponButtons needs one sprite per weapon value, None included, or this indexing throws.
        weaponIcon.sprite = weaponButtons[(int)weapon];
        ammoText.text = ammo[(int)weapon].ToString();
        if (inventory != null && weapon != Constants.Weapons.None)
            inventory.Refresh();
    }

    // The Switch button: the next weapon in Constants.Weapons order that has ammo, wrapping round past None.
    public void SwitchWeapon()
    {
        // count is the number of real weapons, leaving out None at 0. The formula walks the
        // weapons after the current one and wraps round. Example with three weapons and weapon 2:
        // i=1 gives 3, i=2 gives 1, i=3 gives 2. The current weapon is tried last, so it is kept
        // when only it has ammo. From None (0) the walk starts at weapon 1. If no weapon has ammo,
        // nothing changes.
        int count = ammo.Length - 1;
        for (int i = 1; i <= count; ++i)
        {
            int next = ((int)weapon - 1 + i) % count + 1;
            if (ammo[next] > 0)
            {
                SetWeapon((Constants.Weapons)next);
                UpdateUI();
                return;
            }
        }
    }

    public override void PauseGame()
    {
        // At timeScale 0, scaled time stops for everything. ResumeGame always restores 1, whatever
        // the scale was before the pause.
        Time.timeScale = 0;
    }

    public override void ResumeGame()
    {
        Time.timeScale = 1;
    }

    public override void AddLabel(GameObject go, bool isEnemy, bool isCard, bool autotarget)
    {
        // The label is parented at the target's origin so it moves with it. The radar gets the
        // same transform, and no matching removal is done here.
        GameObject label = Instantiate(targetLabel);
        label.transform.SetParent(go.transform);
        label.transform.localPosition = Vector3.zero;
        radar.AddTarget(go.transform, isEnemy, isCard, autotarget);
    }
}
