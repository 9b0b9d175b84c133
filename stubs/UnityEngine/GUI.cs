// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI and Gizmos. Nothing is drawn; the
// labels and wire spheres are recorded in lists the host reads (Host.Labels, Host.Gizmos).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static readonly List<(Rect rect, string text, GUIStyle style)> labels = new List<(Rect, string, GUIStyle)>();

        public static void Label(Rect position, string text) { Label(position, text, null); }
        public static void Label(Rect position, string text, GUIStyle style) { labels.Add((position, text, style)); }

        // The host calls this as a frame's drawing starts, so the lists hold only what that frame drew.
        public static void ClearRecords()
        {
            labels.Clear();
            Gizmos.wireSpheres.Clear();
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static readonly List<(Vector3 center, float radius, Color color)> wireSpheres = new List<(Vector3, float, Color)>();

        public static void DrawWireSphere(Vector3 center, float radius) { wireSpheres.Add((center, radius, color)); }
    }
}
