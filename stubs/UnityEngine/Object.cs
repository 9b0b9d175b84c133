// Stand-in for the Unity engine (UnityEngine): the object model. Object (destroyed objects equal null,
// Instantiate deep-copies a GameObject tree with its inner references remapped, Destroy at the frame's end),
// GameObject and Component. Frames and the message loop live in Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        static int nextId;
        int id = ++nextId;
        internal bool destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }
        /// <summary>
        /// Ids in this stub count up from one, whereas Unity gives objects created at run time
        /// negative instance ids.
        /// </summary>
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override int GetHashCode() => id;
        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        public static void Destroy(Object obj, float t = 0) { if (!Dead(obj)) Host.destroys.Add((obj, Time.time + t)); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => Host.DestroyNow(obj);
        /// <summary>
        /// For an object that has a parent, this stub marks its root, whereas Unity only logs a
        /// warning that DontDestroyOnLoad works for root objects.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type t) => Live(t).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Live(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type t) => Live(t).ToArray();
        static IEnumerable<Object> Live(Type t)
        {
            foreach (var g in GameObject.all.ToArray())
            {
                if (g.asset || g.destroyed || !g.activeInHierarchy) continue;
                if (t.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.comps) if (t.IsInstanceOfType(c)) yield return c;
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, false, default, default);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object => (T)Clone(original, parent, worldPositionStays, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, true, true, position, rotation);
        public static Object Instantiate(Object original) => Clone(original, null, false, false, default, default);
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays = false) => Clone(original, parent, worldPositionStays, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, true, position, rotation);

        static Object Clone(Object original, Transform parent, bool worldStays, bool pose, Vector3 pos, Quaternion rot)
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // A null original also ends up here and throws NullReferenceException, where Unity
                // throws ArgumentException. Any other original copied here shares its arrays,
                // lists and other references with the copy, whereas Unity copies their serialized
                // contents.
                var o = (Object)original.MemberwiseClone();
                o.id = ++nextId;
                o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Host.defer++;
            try
            {
                var root = CopyTree(src, map);
                foreach (var p in map.ToArray())
                    if (p.Key is Component c && !(c is Transform)) CopyFields(c, p.Value, c.GetType(), map);
                root.name = src.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, worldStays);
                if (pose) { root.transform.position = pos; root.transform.rotation = rot; }
            }
            finally { Host.EndDefer(); }
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<object, object> map)
        {
            var d = new GameObject(s.name) { layer = s.layer, tag = s.tag, self = s.self };
            map[s] = d;
            map[s.transform] = d.transform;
            d.transform.CopyFrom(s.transform);
            foreach (var c in s.comps)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)n).on = b.on;
                d.Attach(n);
                if (n is Behaviour nb) Host.Wake(nb);
                map[c] = n;
            }
            foreach (var ch in s.transform.children)
                CopyTree(ch.gameObject, map).transform.Attach(d.transform);
            return d;
        }

        static readonly object Skip = new object();
        static bool Engine(Type t) => t.Assembly == typeof(Object).Assembly;
        internal static bool Serialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
            && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        static void CopyFields(object s, object d, Type t, Dictionary<object, object> map)
        {
            for (var c = t; c != null && c != typeof(Object) && c != typeof(Component) && c != typeof(Behaviour) && c != typeof(MonoBehaviour); c = c.BaseType)
            {
                bool all = Engine(c);
                foreach (var f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!all && !Serialized(f)) continue;
                    var v = CopyValue(f.GetValue(s), map, all);
                    if (v != Skip) f.SetValue(d, v);
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool all)
        {
            // A null stays null here, whereas Unity's serializer fills a null field of a
            // serializable class with a new instance.
            if (v == null) return null;
            var t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is string || t.IsValueType) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Delegate dl)
            {
                if (!all) return Skip;
                Delegate r = null;
                foreach (var x in dl.GetInvocationList())
                    r = Delegate.Combine(r, x.Target != null && map.TryGetValue(x.Target, out var nt) ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x);
                return r;
            }
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map, all); n.SetValue(e == Skip ? null : e, i); }
                return n;
            }
            if (v is IList l && t.IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in l) { var e = CopyValue(x, map, all); n.Add(e == Skip ? null : e); }
                return n;
            }
            // The copy keeps the value's runtime type, whereas Unity's serializer, without
            // SerializeReference, rebuilds such a field as its declared type.
            if (Engine(t) || t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
            {
                var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                for (var c = t; c != null && c != typeof(object); c = c.BaseType)
                {
                    bool allF = all || Engine(c);
                    foreach (var f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (allF || Serialized(f)) { var e = CopyValue(f.GetValue(v), map, allF); if (e != Skip) f.SetValue(n, e); }
                }
                return n;
            }
            return all ? v : Skip;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, asset, keep;
        /// <summary>
        /// Any number is accepted here, whereas Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string can be set here, whereas Unity throws for a tag that is not defined.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;
        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            asset = Host.assetBuild > 0;
            all.Add(this);
            // Every object gets a RectTransform in this stub, whereas Unity gives a new GameObject
            // a plain Transform.
            transform = new RectTransform();
            Attach(transform);
            foreach (var t in components) AddComponent(t);
        }

        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// A tag that is not defined just gives false in this stub, whereas Unity logs an error.
        /// </summary>
        public bool CompareTag(string t) => tag == t;
        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            Refresh(was);
        }
        internal void Refresh(bool was)
        {
            if (was != activeInHierarchy) Walk(this, !was);
        }
        static void Walk(GameObject g, bool on)
        {
            foreach (var c in g.comps.ToArray())
                if (c is Behaviour b) { if (on) Host.Wake(b); else Host.Sleep(b); }
            foreach (var ch in g.transform.children.ToArray())
                if (ch.gameObject.self) Walk(ch.gameObject, on);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            if (c is Behaviour b) Host.live.Add(b);
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t)) return transform;
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            var c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            if (c is Behaviour b && activeInHierarchy) Host.Wake(b);
            return c;
        }

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type t) => comps.FirstOrDefault(t.IsInstanceOfType);
        public Component GetComponent(string type) => comps.FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public Component[] GetComponents(Type t) => comps.Where(t.IsInstanceOfType).ToArray();
        IEnumerable<Component> Tree(bool inactive)
        {
            if (!inactive && !activeInHierarchy) yield break;
            foreach (var c in comps.ToArray()) yield return c;
            foreach (var ch in transform.children.ToArray())
                foreach (var c in ch.gameObject.Tree(inactive)) yield return c;
        }
        public T GetComponentInChildren<T>(bool includeInactive = false) => Tree(includeInactive).OfType<T>().FirstOrDefault();
        public Component GetComponentInChildren(Type t, bool includeInactive = false) => Tree(includeInactive).FirstOrDefault(t.IsInstanceOfType);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).OfType<T>().ToArray();
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => Tree(includeInactive).Where(t.IsInstanceOfType).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool got = false;
            foreach (var c in comps.ToArray())
                if (c is Behaviour b && Host.Has(b, methodName)) { got = true; Host.Call(b, methodName, value); }
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Only whole names match in this stub, whereas Unity's Find also accepts a path with
        /// slashes.
        /// </summary>
        public static GameObject Find(string name) =>
            all.FirstOrDefault(g => !g.asset && !g.destroyed && g.activeInHierarchy && g.name == name);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go.name; set => go.name = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);
        public Component GetComponent(string t) => go.GetComponent(t);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public Component[] GetComponents(Type t) => go.GetComponents(t);
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type t, bool includeInactive = false) => go.GetComponentInChildren(t, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => go.GetComponentsInChildren(t, includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool on = true, awoken, onEnabled, started;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (value) { if (go.activeInHierarchy) Host.Wake(this); }
                else if (onEnabled) { onEnabled = false; Host.Call(this, "OnDisable"); }
            }
        }
        public bool isActiveAndEnabled => on && go.activeInHierarchy;
    }
}
