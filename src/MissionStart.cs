using UnityEngine;

// The hangar's mission buttons: a mission takes Constants.fuelToStart from the tank to start; with less fuel the
// fuel popup opens instead.
public class MissionStart : MonoBehaviour
{
    // The hangar's loading screen, inactive until a mission starts.
    public SceneLoading loading;

    // scene: index into Constants.missionScenes.
    public void Play(int scene)
    {
        if (PlayerInfo.Get(PlayerInfo.Param.CurrentFuel) < Constants.fuelToStart)
        {
            EndFuelWindow.Show();
            return;
        }

        PlayerInfo.Add(PlayerInfo.Param.CurrentFuel, -Constants.fuelToStart);
        Constants.currentScene = scene;
        loading.gameObject.SetActive(true);
    }
}
