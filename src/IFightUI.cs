// The fight screen as the world and the tutorials see it; FightUIController is the one screen.
using UnityEngine;

public abstract class IFightUI : MonoBehaviour
{
    public abstract TutorialHighlight GetTutorial();
    public abstract void SetControlEnabled(bool enabled);
    public abstract void SetMessage(string text);
    public abstract Joystick GetJoystick();
    public abstract Accel GetAccel();
    public abstract void ReadAmmo();
    public abstract void SetWeapon(Constants.Weapons weapon);
    public abstract void UpdateUI();
    public abstract void PauseGame();
    public abstract void ResumeGame();
    public abstract void AddLabel(GameObject go, bool isEnemy, bool isCard, bool autotarget);
}
