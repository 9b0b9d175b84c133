/*
 * Scrolls StageWeaponController.instance's Scroll vertically from drags on this object.
 * OnBeginDrag records the pointer position and the scroll position. OnDrag sets the scroll to that
 * start plus the pointer's vertical travel divided by WeaponInner's height, then clamps it to
 * 0..1.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MoveScroll : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{

    private Vector2 oldXY;
    private float scrollPos;

    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("OnBeginDrag");
        oldXY = eventData.position;
        scrollPos = StageWeaponController.instance.Scroll.verticalNormalizedPosition;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Dragging down 100 pixels over 1000-pixel-high content gives delta 0.1, so the position
        // becomes the start plus 0.1.
        float delta = (oldXY.y - eventData.position.y) / StageWeaponController.instance.WeaponInner.GetComponent<RectTransform>().sizeDelta.y;

        if(StageWeaponController.instance.Scroll.verticalNormalizedPosition <= 1 && StageWeaponController.instance.Scroll.verticalNormalizedPosition >= 0)
            StageWeaponController.instance.Scroll.verticalNormalizedPosition = scrollPos + delta;

        if (StageWeaponController.instance.Scroll.verticalNormalizedPosition > 1)
            StageWeaponController.instance.Scroll.verticalNormalizedPosition = 1;
        else if
            (StageWeaponController.instance.Scroll.verticalNormalizedPosition < 0)
            StageWeaponController.instance.Scroll.verticalNormalizedPosition = 0;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }
}
