// The mission scene's hub. It joins the scene: the drone from the player's drone info and
// the fight UI's stick, the camera on the drone, radar labels for targets, enemies and cards, and
// the scene's tutorial (a tutorial controller beside it makes the mission a tutorial).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WorldManager : MonoBehaviour
{
    public static WorldManager instance;
    public static bool restartHealthBonus;
    public static bool isTutorial;

    public IFightUI fightUI;
    public IDrone drone;
    public IDroneCamera droneCamera;
    public List<GameObject> targets = new List<GameObject>();
    public BonusesManager bonuses;
    public MissionController missionController;
    public ExplosionManager explosions;
    public MissionFailController missionFail;

    List<GameObject> enemies = new List<GameObject>();
    bool ready;

    public static bool IsReady()
    {
        return instance != null && instance.ready;
    }

    // The camera takes its drone here, before its own Start reads it.
    void Awake()
    {
        instance = this;
        isTutorial = GetComponent<ITutorialContoller>() != null;
        drone.InitDrone(PlayerInfo.GetDroneInfo(isTutorial));
        // The video's health bonus is for the one restart it paid for.
        restartHealthBonus = false;
        drone.SetJoystick(fightUI);
        droneCamera.SetDrone(drone);
    }

    void Start()
    {
        foreach (MachineGunTower e in FindObjectsOfType<MachineGunTower>())
            enemies.Add(e.gameObject);
        foreach (ShootingEnemyController e in FindObjectsOfType<ShootingEnemyController>())
            enemies.Add(e.gameObject);
        foreach (VechicleController e in FindObjectsOfType<VechicleController>())
            enemies.Add(e.gameObject);
        foreach (GameObject t in targets)
            fightUI.AddLabel(t, false, false, false);
        foreach (GameObject e in enemies)
            fightUI.AddLabel(e, true, false, false);
        foreach (AddCard c in FindObjectsOfType<AddCard>())
            fightUI.AddLabel(c.gameObject, false, true, false);

        fightUI.ReadAmmo();
        fightUI.UpdateUI();
        if (isTutorial)
            GetComponent<ITutorialContoller>().Init();
        ready = true;
    }

    public IDrone GetDrone()
    {
        return drone;
    }

    public List<GameObject> GetEnemiesGO()
    {
        return enemies;
    }

    public bool IsTarget(GameObject go)
    {
        return targets.Contains(go);
    }

    public bool IsEnemy(GameObject go)
    {
        return enemies.Contains(go);
    }

    public void MakeExplosion(ExplosionManager.Explosion type, Vector3 position, Vector3 scale)
    {
        explosions.Make(type, position, scale);
    }

    // A drone with no health left explodes and leaves play; the fail screen shows.
    public void DroneHit(float damage)
    {
        float health = drone.MakeDamage(damage);
        fightUI.UpdateUI();
        if (health <= 0)
        {
            MakeExplosion(ExplosionManager.Explosion.Cloud, drone.GetPosition(), Vector3.one * 3);
            drone.gameObject.SetActive(false);
            missionFail.gameObject.SetActive(true);
        }
    }

    public void SetMessage(string text, float seconds)
    {
        fightUI.SetMessage(text);
        CancelInvoke("ClearMessage");
        Invoke("ClearMessage", seconds);
    }

    void ClearMessage()
    {
        fightUI.SetMessage(null);
    }

    public void GoHangar()
    {
        SceneManager.LoadScene("UI");
    }

    // The fail screen's video button: a rewarded video restarts this mission with the health bonus.
    public void RestartWithVideo()
    {
        Dordevel.DordevelLocator.getPlugin().ShowRewardedVideoAd(rewarded =>
        {
            if (!rewarded)
                return;
            restartHealthBonus = true;
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        });
    }
}
