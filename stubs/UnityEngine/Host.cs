// Stand-in for the Unity engine (UnityEngine): the host side, i.e. what the Unity player does around the scripts.
// Host is the one API the example and the tests drive the stand-in with:
//   Host.Reset()                                   destroy everything (DontDestroyOnLoad objects and assets too),
//                                                  clear scenes, prefabs, PlayerPrefs, input, time, logs, labels;
//                                                  persistentDataPath moves into the build output (the player's
//                                                  saved PlayerPrefs are neither read nor written)
//   Host.RegisterScene(name, Action build)         a scene: build makes its objects; Awake/OnEnable wait until it returns
//   Host.RegisterPrefab(path, Func<GameObject>)    an asset for Resources.Load(path), built on first load, never live
//   Host.Build(Action build)                       run build with Awake/OnEnable deferred to its end (as a scene file)
//   Host.LoadScene(name)                           load a registered scene now (between frames); unknown: error logged
//   Host.Step(dt = 1/60)                           one frame: scene loads, Start, FixedUpdate (fixed steps of
//                                                  Time.fixedDeltaTime), Update, coroutines, Invokes, LateUpdate,
//                                                  OnGUI, Destroy
//   Host.Run(seconds, dt = 1/60)                   steps until that much unscaled time has passed
//   Host.PressKey(key)                             down in the next frame, up in the one after
//   Host.Acceleration                              Input.acceleration
//   Host.SetScreen(w, h), Host.DataPath, Host.Identifier, Host.Language   Screen / Application values
//   Host.Pause(bool)                               OnApplicationPause(bool) to every live behaviour
//   Host.DrawGizmosSelected(go)                    runs OnDrawGizmosSelected on go's behaviours; returns Host.Gizmos
//   Host.Logs                                      every Debug line ("msg", "Warning: msg", "Error: msg", "Exception: ...")
//   Host.Labels / Host.Gizmos                      GUI.Label calls (rect, text, style) and Gizmos wire spheres
//                                                  (center, radius, color) of the last frame or DrawGizmosSelected
// OnTriggerEnter comes from Physics.Simulate (colliders and rigidbodies), which Step runs after each FixedUpdate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly List<string> Logs = new List<string>();
        public static List<(Rect rect, string text, GUIStyle style)> Labels => GUI.labels;
        public static List<(Vector3 center, float radius, Color color)> Gizmos => UnityEngine.Gizmos.wireSpheres;
        public static Vector3 Acceleration { get => Input.accel; set => Input.accel = value; }
        public static string DataPath { get => Application.dataPath; set => Application.dataPath = value; }
        public static string Identifier { get => Application.identifier; set => Application.identifier = value; }
        public static SystemLanguage Language { get => Application.systemLanguage; set => Application.systemLanguage = value; }
        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

        internal static readonly List<Behaviour> live = new List<Behaviour>();
        internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Inv> invokes = new List<Inv>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();
        static readonly List<Behaviour> pending = new List<Behaviour>();
        internal static int defer, assetBuild;
        internal static string pendingScene;
        internal class Inv { public MonoBehaviour mb; public string name; public float at, rate; }

        public static void Reset()
        {
            foreach (var g in GameObject.all.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            GameObject.all.Clear();
            live.Clear(); destroys.Clear(); coroutines.Clear(); invokes.Clear(); loads.Clear(); pending.Clear();
            scenes.Clear(); prefabs.Clear(); built.Clear(); Resources.cache.Clear();
            Logs.Clear(); GUI.ClearRecords(); PlayerPrefs.DeleteAll();
            Application.persistentFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "persistent");
            defer = assetBuild = 0; pendingScene = null; SceneManager.active = "";
            Input.Clear(); Time.Clear();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; built.Remove(path); }
        internal static GameObject Prefab(string path)
        {
            if (built.TryGetValue(path, out var g) && g) return g;
            if (!prefabs.TryGetValue(path, out var f)) return null;
            assetBuild++;
            try { Build(() => g = f()); } finally { assetBuild--; }
            return built[path] = g;
        }

        public static void Build(Action build)
        {
            defer++;
            try { build(); } finally { EndDefer(); }
        }
        internal static void EndDefer()
        {
            if (--defer > 0) return;
            var p = pending.ToArray();
            pending.Clear();
            foreach (var b in p) Wake(b);
        }

        public static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            foreach (var g in GameObject.all.ToArray())
                if (!g.destroyed && !g.asset && !g.keep && g.transform.parent == null) DestroyNow(g);
            SceneManager.active = name;
            Build(scenes[name]);
        }

        public static void Step(float dt = 1f / 60)
        {
            Time.Begin(dt);
            GUI.ClearRecords();
            Input.Frame();
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadScene(s); }
            foreach (var op in loads.ToArray())
            {
                if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
                else if (op.allowSceneActivation) { loads.Remove(op); LoadScene(op.scene); op.Finish(); }
            }
            for (int i = 0; i < live.Count; i++)
            {
                var b = live[i];
                if (b.started || !b.onEnabled || b.destroyed) continue;
                b.started = true;
                if (Call(b, "Start") is IEnumerator e && b is MonoBehaviour m) m.StartCoroutine(e);
            }
            while (Time.FixedStep())
            {
                Each("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Resume(0);
            }
            Time.inFixed = false;
            Each("Update");
            Resume(1);
            foreach (var v in invokes.ToArray())
                while (v.at <= Time.time && invokes.Contains(v) && !v.mb.destroyed)
                {
                    if (v.rate > 0) v.at += v.rate; else invokes.Remove(v);
                    Call(v.mb, v.name);
                }
            Each("LateUpdate");
            Each("OnGUI");
            foreach (var d in destroys.ToArray())
                if (d.at <= Time.time) { destroys.Remove(d); DestroyNow(d.obj); }
            live.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            invokes.RemoveAll(v => v.mb.destroyed);
        }

        public static void Run(float seconds, float dt = 1f / 60)
        {
            var end = Time.unscaledTime + seconds - dt / 2;
            while (Time.unscaledTime < end) Step(dt);
        }

        public static void PressKey(KeyCode key) => Input.next.Add(key);

        public static void Pause(bool paused)
        {
            foreach (var b in live.ToArray()) if (b.onEnabled && !b.destroyed) Call(b, "OnApplicationPause", paused);
        }

        public static List<(Vector3 center, float radius, Color color)> DrawGizmosSelected(GameObject go)
        {
            Gizmos.Clear();
            foreach (var c in go.comps.ToArray()) if (c is Behaviour b) Call(b, "OnDrawGizmosSelected");
            return Gizmos;
        }

        static void Each(string message)
        {
            foreach (var b in live.ToArray())
                if (b.onEnabled && b.started && !b.destroyed) Call(b, message);
        }

        static void Resume(int phase)
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && !c.owner.destroyed && c.Ready(phase)) c.Run();
        }

        internal static void Wake(Behaviour b)
        {
            if (defer > 0) { pending.Add(b); return; }
            if (b.destroyed || b.go.asset || !b.go.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.on && !b.onEnabled && !b.destroyed && b.go.activeInHierarchy) { b.onEnabled = true; Call(b, "OnEnable"); }
        }

        internal static void Sleep(Behaviour b)
        {
            if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
            if (b is MonoBehaviour m) m.StopAllCoroutines();
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var c in g.comps.ToArray()) if (!(c is Transform)) Kill(c);
                foreach (var ch in g.transform.children.ToArray()) DestroyNow(ch.gameObject);
                g.transform._parent?.children.Remove(g.transform);
                g.transform.destroyed = g.destroyed = true;
                GameObject.all.Remove(g);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c) { Kill(c); c.go.comps.Remove(c); }
            else o.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
                if (b is MonoBehaviour m) m.StopAllCoroutines();
            }
            c.destroyed = true;
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo Find(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (var c = t; c != null && m == null; c = c.BaseType)
                m = c.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(t, name)] = m;
        }
        internal static bool Has(object target, string name) => Find(target.GetType(), name) != null;

        // Calls a message by name (private too) and returns its result; an exception is logged, as Unity does.
        internal static object Call(object target, string name, object arg = null)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
            try { return m.Invoke(target, ps.Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }
    }
}
