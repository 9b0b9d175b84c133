// The drone's machine gun: a fire button holds the trigger, OnFireUp releases it.
using UnityEngine;

public class WeaponController : MonoBehaviour
{
    public bool isFiring;

    public void OnFireUp()
    {
        isFiring = false;
    }
}
