// Stand-in for the Unity engine (UnityEngine.UI and UnityEngine.CanvasGroup): UI graphics hold their
// settings; nothing is drawn. Text measures itself with a plain per-character rule.
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        // Set when the mesh would be rebuilt; with no renderer nothing rebuilds it.
        public bool verticesDirty;

        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }

        public void SetVerticesDirty() { verticesDirty = true; }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        float m_FillAmount = 1f;

        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public bool supportRichText = true;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; SetVerticesDirty(); } }

        string[] lines { get { return (supportRichText ? Regex.Replace(m_Text, "<[^>]*>", "") : m_Text).Split('\n'); } }

        // Each character is half the font size wide; each line is one font size high.
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string l in lines)
                    longest = Mathf.Max(longest, l.Length);
                return longest * fontSize * 0.5f;
            }
        }

        public float preferredHeight { get { return lines.Length * fontSize; } }
    }
}
