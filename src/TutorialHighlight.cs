// A tutorial hint: a pointer with a text at a screen position; a tap on the given button runs onClick.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialHighlight : MonoBehaviour
{
    public enum Direction
    {
        FromLeft,
        FromRight
    }

    public Text text;
    public RectTransform arrow;

    Button button;
    /// <summary>
    /// The delegate is kept because RemoveListener needs the same instance to detach it.
    /// </summary>
    UnityAction onButton;

    public void Show(Vector2 position, Vector2 scale, string text, Direction direction, GameObject button = null, Action onClick = null)
    {
        // Unhooking first keeps a second Show from leaving the previous button's listener
        // attached.
        Unhook();
        RectTransform rt = GetComponent<RectTransform>();
        rt.anchoredPosition = position;
        rt.localScale = new Vector3(scale.x, scale.y, 1);
        this.text.text = text;
        // A negative x scale mirrors the arrow when it points FromRight.
        arrow.localScale = new Vector3(direction == Direction.FromLeft ? 1 : -1, 1, 1);
        if (button != null)
        {
            this.button = button.GetComponent<Button>();
            onButton = () =>
            {
                // The listener removes itself on the first tap, so onClick runs at most once per
                // Show.
                Unhook();
                if (onClick != null)
                    onClick();
            };
            this.button.onClick.AddListener(onButton);
        }
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        Unhook();
        gameObject.SetActive(false);
    }

    void Unhook()
    {
        // If no button was given, there is no listener to remove.
        if (button != null)
            button.onClick.RemoveListener(onButton);
        button = null;
    }
}
