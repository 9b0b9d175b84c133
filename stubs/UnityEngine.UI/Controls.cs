// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events): Button with its onClick event,
// ScrollRect's scroll position, and UnityEvent. A tap is button.onClick.Invoke() or OnPointerClick.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [System.Serializable]
    public class UnityEvent
    {
        List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in m_Calls.ToArray())
                call();
        }
    }

    [System.Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_Calls.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : UIBehaviour, IPointerClickHandler
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Only the button's own flag counts here; Unity also skips clicks from a non-left
            // button or under a non-interactable CanvasGroup.
            if (IsActive() && interactable)
                onClick.Invoke();
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        /// <summary>
        /// Setting this doesn't move content here, unlike Unity.
        /// </summary>
        public float verticalNormalizedPosition;
        public float horizontalNormalizedPosition;
    }
}
