// The on-screen stick: value follows the player's drag (-1..1 each way); SetTarget turns it into an
// autopilot that DronePhysics steers toward the point.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public Vector2 value { get; private set; }
    public bool hasTarget { get; private set; }
    public Vector3 target { get; private set; }

    Action onChanged;

    public void SetTarget(Vector3 point)
    {
        target = point;
        hasTarget = true;
    }

    public void ResetTarget()
    {
        hasTarget = false;
    }

    public void SetOnChanged(Action action)
    {
        onChanged = action;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 v = (eventData.position - new Vector2(transform.position.x, transform.position.y)) / (GetComponent<RectTransform>().rect.width / 2);
        value = v.magnitude > 1 ? v.normalized : v;
        if (onChanged != null)
            onChanged();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        value = Vector2.zero;
    }

    // A hidden stick gets no pointer up, so it lets go here.
    void OnDisable()
    {
        value = Vector2.zero;
    }
}
