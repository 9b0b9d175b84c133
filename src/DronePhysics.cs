// Flies the drone's Rigidbody: the stick (or the autopilot's target) turns and climbs it; while
// moving it flies forward at Speed / 10 units a second, otherwise it hovers in place.
using UnityEngine;

public class DronePhysics : MonoBehaviour
{
    public float Speed;
    public Joystick joystick;
    public float turnSpeed = 90f;
    public float climbSpeed = 10f;

    bool moving = true;

    public void SetMoving(bool moving)
    {
        this.moving = moving;
    }

    void FixedUpdate()
    {
        if (joystick == null)
            return;
        float yaw = transform.eulerAngles.y;
        Vector2 stick = joystick.value;
        if (joystick.hasTarget)
        {
            // The autopilot acts as a stick: full turn beyond 45 degrees off course, full climb beyond 10 units.
            Vector3 to = joystick.target - transform.position;
            stick = new Vector2(Mathf.Clamp(Mathf.DeltaAngle(yaw, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg) / 45f, -1, 1), Mathf.Clamp(to.y / 10f, -1, 1));
        }
        Quaternion rotation = Quaternion.Euler(0, yaw + stick.x * turnSpeed * Time.deltaTime, 0);
        Vector3 velocity = moving ? rotation * Vector3.forward * Speed / 10f + Vector3.up * stick.y * climbSpeed : Vector3.zero;
        GetComponent<Rigidbody>().MoveRotation(rotation);
        GetComponent<Rigidbody>().velocity = velocity;
    }
}
