/*
 * Shows a panel of ammo slots that fades in, stays for one second and fades out. Init gathers the
 * Image children once and gives each field its weapon icon. Refresh colors each field by its ammo
 * count and highlights the selected slot. Show and Hide cancel any running fade and any pending
 * Hide before starting their own, so repeated calls restart the timing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FightInventoryPanel : MonoBehaviour
{
    public FightUIController FightUi;
    public Transform FieldsParent;

    public Color NormalColor;
    public Color WarningColor;
    public Color SelectedColor;

    List<Image> _fields;

    static FightInventoryPanel _instance;
    CanvasGroup _canvasGroup;

    int _currentAmmo;
    bool _initialized;

    WaitForFixedUpdate _hideDelay = new WaitForFixedUpdate();
    /// <summary>
    /// Alpha changes by this amount per fixed step, so a fade from 0 to 1 takes 34 steps.
    /// </summary>
    float _hideSpeed = 0.03f;

    public void Init()
    {
        if (_initialized)
        {
            return;
        }

        _instance = this;
        _canvasGroup = GetComponent<CanvasGroup>();

        _fields = new List<Image>();
        for (int i = 0; i < FieldsParent.childCount; ++i)
        {
            Image img = FieldsParent.GetChild(i).GetComponent<Image>();
            if (img != null)
            {
                _fields.Add(img);
            }
        }

        int[] ammo = FightUi.GetAmmo();

        for (int i = 0; i < _fields.Count; ++i)
        {
            // Ammo slot 0 has no field, so field i shows ammo slot i + 1.
            if (i < ammo.Length - 1)
            {
                _fields[i].transform.GetChild(0).GetComponent<Image>().sprite =
                    FightUi.weaponButtons[i + 1];
                _fields[i].gameObject.SetActive(true);
            }
            else
            {
                _fields[i].gameObject.SetActive(false);
            }
        }

        _initialized = true;
    }

    public void Refresh()
    {
        if (!_initialized)
        {
            Init();
        }
        int[] ammo = FightUi.GetAmmo();

        for (int i = 1; i < ammo.Length; ++i)
        {
            // Empty slots get the warning color. The selected slot is painted afterward, so its
            // color overrides the others.
            _fields[i - 1].color = (ammo[i] > 0 ? NormalColor : WarningColor);
        }
        // current is an ammo slot index that starts at 1, since field 0 shows slot 1.
        _fields[_currentAmmo - 1].color = SelectedColor;
    }

    public void Show(int current)
    {
        StopAllCoroutines();
        CancelInvoke();
        _currentAmmo = current;
        Refresh();
        StartCoroutine(ShowCoroutine());
    }

    public void Hide()
    {
        StopAllCoroutines();
        CancelInvoke();
        StartCoroutine(HideCoroutine());
    }

    IEnumerator ShowCoroutine()
    {
        while (_canvasGroup.alpha < 1.0f)
        {
            _canvasGroup.alpha += _hideSpeed;
            yield return _hideDelay;
        }
        _canvasGroup.alpha = 1.0f;
        // Hide is scheduled by name. A new Show cancels it through CancelInvoke.
        Invoke("Hide", 1.0f);
    }

    IEnumerator HideCoroutine()
    {
        while (_canvasGroup.alpha > 0.0f)
        {
            _canvasGroup.alpha -= _hideSpeed;
            yield return _hideDelay;
        }
        _canvasGroup.alpha = 0.0f;
    }
}
