// The camera rig that follows the drone; DroneCameraController is the one rig.
using UnityEngine;

public abstract class IDroneCamera : MonoBehaviour
{
    public abstract GameObject isTarget();
    /// <summary>
    /// WorldManager.Awake calls this.
    /// </summary>
    public abstract void SetDrone(IDrone drone);
    public abstract void SetMainCam();
    public abstract void ToggleCam();
    /// <summary>
    /// The return type ties this abstraction to DroneCameraController's enum.
    /// </summary>
    public abstract DroneCameraController.CamType GetCurrentCam();
    public abstract void SetPosition(Vector3 position);
    public abstract void SetRotation(Vector3 rotation);
    public abstract void SetFollowing(bool following);
    public abstract bool GetFollowing();
    /// <summary>
    /// Only subclasses call this, with the frame's elapsed time.
    /// </summary>
    protected abstract void FollowTarget(float deltaTime);
    public abstract Camera GetCamera();
}
