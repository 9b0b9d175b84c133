// Tilt steering's rest pose: the device's acceleration when the player calibrated it.
using UnityEngine;

public class Accel : MonoBehaviour
{
    public Vector3 calibration;

    public void Calibrate()
    {
        calibration = Input.acceleration;
    }
}
