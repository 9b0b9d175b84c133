// The drone as the fight scene sees it; DroneController is the one drone.
using UnityEngine;

/// <summary>
/// These are the keys for GetParam.
/// </summary>
public enum DroneParam
{
    Health,
    MaxHealth
}

public abstract class IDrone : MonoBehaviour
{
    public abstract void OnMissionAreaLeaved();
    /// <summary>
    /// WorldManager.Awake calls this with PlayerInfo.GetDroneInfo.
    /// </summary>
    public abstract void InitDrone(DroneInfo droneInfo);
    public abstract void SetPosition(Vector3 position);
    public abstract Vector3 GetPosition();
    public abstract void SetRotation(Vector3 rotation);
    public abstract Vector3 GetRotation();
    public abstract Vector3 GetForward();
    /// <summary>
    /// This takes the whole UI, which WorldManager passes in Awake.
    /// </summary>
    public abstract void SetJoystick(IFightUI ui);
    public abstract void SetBullet();
    /// <summary>
    /// WorldManager.DroneHit treats the return as the health left. At zero or below, the drone
    /// explodes and is deactivated.
    /// </summary>
    public abstract float MakeDamage(float damage);
    public abstract float GetParam(DroneParam param);
    public abstract WeaponController GetMachineGun();
    public abstract float GetDistance();
    public abstract float GetVelocity();
    public abstract float GetShotSpeed();
}
