/*
 * Pauses the game while the calibration panel is open and resumes it on close. Calibrate
 * recalibrates the fight UI accelerometer, then hides the panel.
 */
using UnityEngine;
using Dordevel;

public class AccelCalibrate : MonoBehaviour
{
    void Start()
    {
    }

    public void Show()
    {
        Time.timeScale = 0;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        Time.timeScale = 1;
        gameObject.SetActive(false);
    }

    public void Calibrate()
    {
        WorldManager.instance.fightUI.GetAccel().Calibrate();
        Hide();
    }
}
