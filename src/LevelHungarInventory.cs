/*
 * Shows the ammo for each weapon in a row of fields. On Start the panel gathers the
 * HungarInventoryField components on its direct children, gives the first ones consecutive weapon
 * ids and hides the rest. Each field then reads its icon and ammo count from the panel and from
 * PlayerInfo. The static Refresh lets other code redraw every field through the most recently
 * started panel.
 */
using UnityEngine;
using System.Collections.Generic;

using Dordevel;
using UnityEngine.UI;

public class HungarInventoryField : MonoBehaviour
{
    public Image Icon;
    public Text AmmoCount;

    HungarInventoryPanel _panel;
    /// <summary>
    /// -1 marks a field that has not been given a weapon yet, and Refresh skips it.
    /// </summary>
    int _weaponId = -1;
        
    public void Show(HungarInventoryPanel panel,  int weaponId )
    {
        _panel = panel;
        _weaponId = weaponId;
        Refresh();
    }

    public void Refresh()
    {
        if (_weaponId == -1)
            return;

        // The weapon id indexes both the panel's icon array and WeaponList.items, so both must
        // cover every weapon.
        Icon.sprite = _panel.WeaponIcons[_weaponId];
        AmmoCount.text = PlayerInfo.GetWeaponAmmo(WeaponList.items[_weaponId].currentWeapon).ToString();
        // Zero or negative ammo tints the icon with the warning colour.
        Icon.color = PlayerInfo.GetWeaponAmmo(WeaponList.items[_weaponId].currentWeapon) <= 0 ? _panel.WarningColor : _panel.NormalColor;
    }
}

public class HungarInventoryPanel : MonoBehaviour {
    public Transform FieldsParent;

    public Color NormalColor;
    public Color WarningColor;

    public Sprite[] WeaponIcons;

    List<HungarInventoryField> _fields;

    static HungarInventoryPanel _instance;

    void Start () {
        _instance = this;

        _fields = new List<HungarInventoryField>();
        for(int i = 0; i < FieldsParent.childCount; i++)
        {
            var field = FieldsParent.GetChild(i).GetComponent<HungarInventoryField>();
            // Children without the component are skipped, and field order follows child order.
            if (field!=null)
                _fields.Add(field);
        }
        Show();
	}
    public void Show()
    {
        for (int i = 0; i < _fields.Count; i++)
        {
            // Field i shows weapon i only while i is below the number of names in
            // Constants.Weapons. For example, 8 names and 10 fields hide the last 2 fields.
            if (i < System.Enum.GetNames(typeof(Constants.Weapons)).Length)
            {
                _fields[i].Show(this, i);
                _fields[i].gameObject.SetActive(true);
            }
            else
            {
                _fields[i].gameObject.SetActive(false);
            }
        }
    }
    public static void Refresh()
    {
        if (_instance != null)
        {
            foreach (var field in _instance._fields)
                field.Refresh();
        }
    }
    /// <summary>
    /// Clearing the instance stops Refresh from touching a destroyed panel; a newer panel keeps it.
    /// </summary>
    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }
}
