using UnityEngine;
using UnityEngine.UI;

// The hangar's weapon list: its scroll view and the content the list's lines sit in.
public class StageWeaponController : MonoBehaviour
{
    public static StageWeaponController instance;

    public ScrollRect Scroll;
    public GameObject WeaponInner;

    void Awake()
    {
        instance = this;
    }
}
