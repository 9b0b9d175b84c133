// Stand-in for the Unity engine (UnityEngine): Camera. Nothing is rendered; it holds its settings and
// projects points with plain perspective math.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float depth;
        public float fieldOfView = 60f;

        // The first enabled camera tagged "MainCamera", as Unity.
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                        return c;
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Quaternion r = transform.rotation;
            Vector3 l = new Quaternion(-r.x, -r.y, -r.z, r.w) * (p - transform.position);
            float h = 2 * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * l.z;
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3(0.5f + l.x / (h * aspect), 0.5f + l.y / h, l.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }
}
