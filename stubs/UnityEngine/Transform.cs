// Stand-in for the Unity engine (UnityEngine): Transform (hierarchy, world = parent TRS * local) and
// RectTransform (anchors, pivot, sizeDelta, rect), which every GameObject here carries as its transform.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;

        internal virtual void CopyFrom(Transform s) { lp = s.lp; lr = s.lr; ls = s.ls; }
        internal void Attach(Transform p) { _parent = p; p.children.Add(this); }
        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool was = gameObject.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = null;
            if (p != null) Attach(p);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var s = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(D(ws.x, s.x), D(ws.y, s.y), D(ws.z, s.z));
            }
            gameObject.Refresh(was);
        }
        static float D(float a, float b) => b == 0 ? 0 : a / b;
        public Transform Find(string path)
        {
            var t = this;
            foreach (var n in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == n)) == null) return null;
            return t;
        }
        /// <summary>
        /// Objects without a parent always report 0 and ignore SetSiblingIndex, whereas Unity
        /// orders a scene's root objects too.
        /// </summary>
        public int GetSiblingIndex() => _parent == null ? 0 : _parent.children.IndexOf(this);
        public void SetSiblingIndex(int i)
        {
            if (_parent == null) return;
            var l = _parent.children;
            l.Remove(this);
            l.Insert(Mathf.Clamp(i, 0, l.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 position
        {
            get => _parent == null ? lp : _parent.TransformPoint(lp);
            set => lp = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? lr : _parent.rotation * lr;
            set => lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 lossyScale => _parent == null ? ls : Vector3.Scale(_parent.lossyScale, ls);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = lp + lr * Vector3.Scale(ls, p);
            return _parent == null ? v : _parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            var v = Quaternion.Inverse(lr) * (p - lp);
            return new Vector3(D(v.x, ls.x), D(v.y, ls.y), D(v.z, ls.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public void Translate(Vector3 t, Space s = Space.Self) => position += s == Space.Self ? TransformDirection(t) : t;
        public void Translate(float x, float y, float z, Space s = Space.Self) => Translate(new Vector3(x, y, z), s);
        public void Rotate(Vector3 euler, Space s = Space.Self) => Turn(Quaternion.Euler(euler), s);
        public void Rotate(float x, float y, float z, Space s = Space.Self) => Rotate(new Vector3(x, y, z), s);
        public void Rotate(Vector3 axis, float angle, Space s = Space.Self) => Turn(Quaternion.AngleAxis(angle, axis), s);
        void Turn(Quaternion q, Space s) { if (s == Space.Self) lr = lr * q; else rotation = q * rotation; }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 p) => LookAt(p, Vector3.up);
        public void LookAt(Vector3 p, Vector3 worldUp) { if (p != position) rotation = Quaternion.LookRotation(p - position, worldUp); }
    }

    public class RectTransform : Transform
    {
        Vector2 amin = new Vector2(0.5f, 0.5f), amax = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f), size;

        internal override void CopyFrom(Transform s)
        {
            base.CopyFrom(s);
            var r = (RectTransform)s;
            amin = r.amin; amax = r.amax; piv = r.piv; size = r.size;
        }
        // Setting anchors, pivot or size keeps anchoredPosition, as Unity does.
        void Keep(System.Action set) { var a = anchoredPosition; set(); anchoredPosition = a; }
        public Vector2 anchorMin { get => amin; set => Keep(() => amin = value); }
        public Vector2 anchorMax { get => amax; set => Keep(() => amax = value); }
        public Vector2 pivot { get => piv; set => Keep(() => piv = value); }
        public Vector2 sizeDelta { get => size; set => Keep(() => size = value); }
        Vector2 Size() => size + Vector2.Scale(amax - amin, parent is RectTransform p ? p.Size() : Vector2.zero);
        public Rect rect { get { var s = Size(); return new Rect(-piv.x * s.x, -piv.y * s.y, s.x, s.y); } }
        Vector2 AnchorRef()
        {
            if (!(parent is RectTransform p)) return Vector2.zero;
            var r = p.rect;
            return new Vector2(r.x + r.width * Mathf.Lerp(amin.x, amax.x, piv.x), r.y + r.height * Mathf.Lerp(amin.y, amax.y, piv.y));
        }
        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorRef();
            set { var r = AnchorRef(); localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
        }
    }
}
