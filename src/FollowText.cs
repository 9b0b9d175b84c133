/*
 * Keeps this RectTransform beside a Text, on its right or left, spacing units past the text's
 * preferred width. Start caches the text's original anchored position and places this element.
 * Update places it again whenever preferredWidth changes. With moveTextToCenter set, the text also
 * shifts by half this element's width from its cached position, in the opposite direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class FollowText : MonoBehaviour
{
    public enum Side
    {
        Right = 0,
        Left = 1
    }
    public int spacing = 5;

    public Side side;
    public bool moveTextToCenter = false;

    [SerializeField]
    private Text text;

    private RectTransform textRT;
    private RectTransform RT;
    private Image image;
    /// <summary>
    /// Width from the last placement; Update compares preferredWidth against it to detect changed
    /// text.
    /// </summary>
    private float m_TextWidth;
    /// <summary>
    /// Centring offsets are applied to this cached position rather than the current one, so
    /// repeated placements do not add up.
    /// </summary>
    private Vector2 m_TextAnchoredPostion;

    void Start()
    {
        if (text != null)
        {
            textRT = text.GetComponent<RectTransform>();
            m_TextAnchoredPostion = new Vector2(textRT.anchoredPosition.x, textRT.anchoredPosition.y);
            RT = GetComponent<RectTransform>();

            SetIcon();
        }
    }

    private void Update()
    {
        if (text != null && m_TextWidth != text.preferredWidth)
        {
            SetIcon();
        }
    }

    [ContextMenu("Update Icon Position")]
    private void SetIcon()
    {
        // A zero-width rect returns early and leaves m_TextWidth unchanged, so Update retries on
        // later frames while the preferred width differs.
        if (textRT.rect.width == 0)
        {
            return;
        }
        m_TextWidth = text.preferredWidth;

        if (side == Side.Right)
        {
            if (moveTextToCenter)
            {
                textRT.anchoredPosition = new Vector2(m_TextAnchoredPostion.x - RT.sizeDelta.x / 2, m_TextAnchoredPostion.y);
            }

            // Left-edge pivot, so anchoredPosition.x is where this element begins.
            RT.pivot = new Vector2(0, RT.pivot.y);
            if (text.alignment == TextAnchor.MiddleCenter || text.alignment == TextAnchor.LowerCenter || text.alignment == TextAnchor.UpperCenter)
            {
                // With rect width 200, pivot 0.5, preferred width 80, spacing 5 and text x 0, x
                // becomes 100 + 40 + 5 = 145.
                RT.anchoredPosition = new Vector2(textRT.rect.width * (1 - textRT.pivot.x) + m_TextWidth / 2 + spacing + textRT.anchoredPosition.x, RT.anchoredPosition.y);
            }

            if (text.alignment == TextAnchor.MiddleLeft || text.alignment == TextAnchor.LowerLeft || text.alignment == TextAnchor.UpperLeft)
            {
                // E.g. preferred width 80, spacing 5, text x 10 gives 95; right-aligned text has
                // no branch on this side and keeps the previous position.
                RT.anchoredPosition = new Vector2(m_TextWidth + spacing + textRT.anchoredPosition.x, RT.anchoredPosition.y);
            }
        }

        else if (side == Side.Left)
        {
            if (moveTextToCenter)
            {
                textRT.anchoredPosition = new Vector2(m_TextAnchoredPostion.x + RT.sizeDelta.x / 2, m_TextAnchoredPostion.y);
            }

            // Right-edge pivot, so anchoredPosition.x is where this element ends.
            RT.pivot = new Vector2(1, RT.pivot.y);

            if (text.alignment == TextAnchor.MiddleCenter || text.alignment == TextAnchor.LowerCenter || text.alignment == TextAnchor.UpperCenter)
            {
                // With rect width 200, pivot 0.5, preferred width 80, spacing 5 and text x 0, x
                // becomes 100 - 40 - 5 = 55.
                RT.anchoredPosition =
                    new Vector2(textRT.rect.width * (textRT.pivot.x) - m_TextWidth / 2 - spacing + textRT.anchoredPosition.x,
                                RT.anchoredPosition.y);
            }

            if (text.alignment == TextAnchor.MiddleLeft || text.alignment == TextAnchor.LowerLeft || text.alignment == TextAnchor.UpperLeft)
            {
                RT.anchoredPosition = new Vector2(-spacing + textRT.anchoredPosition.x, RT.anchoredPosition.y);
            }
            if (text.alignment == TextAnchor.MiddleRight || text.alignment == TextAnchor.LowerRight || text.alignment == TextAnchor.UpperRight)
            {
                // E.g. preferred width 80, spacing 5, text x 0 gives -85.
                RT.anchoredPosition = new Vector2(-(m_TextWidth + spacing) + textRT.anchoredPosition.x, RT.anchoredPosition.y);
            }
        }
    }
}
