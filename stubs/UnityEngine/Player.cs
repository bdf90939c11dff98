// The engine stand-in's player: the scene's objects, the life cycle (Awake, OnEnable, Start, Update,
// LateUpdate, OnDisable, OnDestroy, Invoke), fixed-step frames, Destroy, scene loads, and the host's
// part (start on a scene, run frames, tap, type, drag, send a message, call, print the hierarchy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Player
    {
        /// <summary>Game time added by every frame.</summary>
        public const float FrameStep = 1f / 30f;

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static string pendingScene;
        static readonly HashSet<Assembly> booted = new HashSet<Assembly>();

        class InvokeEntry { public MonoBehaviour target; public string method; public float at; }

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
        internal static IEnumerable<GameObject> Roots() { return roots.Where(r => !r.destroyed).ToList(); }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (GameObject r in Roots())
                foreach (Transform t in r.transform.SelfAndDescendants())
                    if (!t.gameObject.destroyed) yield return t.gameObject;
        }

        // ---------- life cycle ----------

        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The most derived method of that name (any visibility), as Unity finds its messages.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (methodCache)
            {
                if (methodCache.TryGetValue((type, name), out MethodInfo cached)) return cached;
                MethodInfo found = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && !m.IsGenericMethodDefinition)
                        .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                methodCache[(type, name)] = found;
                return found;
            }
        }

        internal static object Message(Component c, string name, object arg = null, bool withArg = false)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            if (!withArg && ps.Length > 0) return null;
            try
            {
                object[] args = ps.Length == 0 ? null : new[] { ConvertArg(arg, ps[0].ParameterType) };
                object result = m.Invoke(c, args);
                if (result is IEnumerator e && c is MonoBehaviour mb) Coroutines.Start(mb, e);
                return result;
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
        }

        static object ConvertArg(object arg, Type type)
        {
            if (arg == null || type.IsInstanceOfType(arg)) return arg;
            return Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static Component AddComponent(GameObject go, Type type, bool wire)
        {
            // Only the first type a RequireComponent names (m_Type0) is added, while Unity's
            // RequireComponent can name up to three types and adds each one.
            foreach (RequireComponent rc in type.GetCustomAttributes<RequireComponent>(true))
                if (go.GetComponents<Component>().All(c => !rc.m_Type0.IsInstanceOfType(c))) AddComponent(go, rc.m_Type0, true);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (wire) Wiring.Wire(c);
            if (go.activeInHierarchy && c is Behaviour b) Wake(b);
            return c;
        }

        static void Wake(Behaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Message(b, "Awake");
            }
            if (b.enabled && !b.live && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.live = true;
                Message(b, "OnEnable");
            }
        }

        static void Sleep(Behaviour b)
        {
            if (!b.live) return;
            b.live = false;
            Message(b, "OnDisable");
        }

        internal static void SetActive(GameObject go, bool value)
        {
            bool was = go.activeInHierarchy;
            go.activeFlag = value;
            HierarchyChanged(go, was);
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) Activate(go);
            else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b) Wake(b);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeFlag) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b) Sleep(b);
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeFlag) Deactivate(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go == null || !b.go.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else Sleep(b);
        }

        internal static void SendMessage(GameObject go, string method, object value)
        {
            // A method that no component has is skipped silently, whereas Unity's SendMessage by
            // default logs an error when nothing receives it.
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour) Message(c, method, value, true);
        }

        // ---------- destroy ----------

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null)) destroyQueue.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (Transform t in go.transform.SelfAndDescendants().Reverse().ToList())
                    foreach (Component c in t.gameObject.components.ToArray()) Remove(c);
                foreach (Transform t in go.transform.SelfAndDescendants().ToList()) t.gameObject.destroyed = true;
                Transform parent = go.transform.parent;
                if (parent != null) parent.children.Remove(go.transform);
                else roots.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b) Sleep(b);
                Remove(c);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Remove(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                invokes.RemoveAll(i => i.target == mb);
            }
            if (c is Behaviour b && b.awoken && !c.destroyed) Message(c, "OnDestroy");
            c.destroyed = true;
        }

        // ---------- invoke ----------

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, at = Time.time + delay });
        }

        // ---------- frames ----------

        static bool inFrame;

        /// <summary>Raised every frame right after the Update messages; drives the DOTween stand-in's tweens.</summary>
        internal static event Action FrameUpdated;

        /// <summary>Runs one frame: game time moves by FrameStep.</summary>
        public static void Frame()
        {
            inFrame = true;
            try
            {
                // Game time moves by the fixed FrameStep on each frame, however much real time
                // passes, unlike Unity, where frame time follows the real clock.
                Time.Advance(FrameStep);
                RunStarts();
                foreach (InvokeEntry i in invokes.Where(i => i.at <= Time.time + 1e-4f).ToList())
                {
                    invokes.Remove(i);
                    if (i.target) Message(i.target, i.method);
                }
                // Only Update and LateUpdate are sent on each frame, so behaviours never get
                // Unity's FixedUpdate or OnGUI messages here.
                ForLive("Update");
                FrameUpdated?.Invoke();
                Coroutines.Step();
                ForLive("LateUpdate");
                foreach (var d in destroyQueue.Where(d => d.at <= Time.time + 1e-4f).ToList())
                {
                    destroyQueue.Remove(d);
                    DestroyNow(d.obj);
                }
                if (pendingScene != null)
                {
                    string scene = pendingScene;
                    pendingScene = null;
                    LoadSceneNow(scene);
                }
                WWW.FinishPending();
            }
            finally { inFrame = false; }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 20; pass++)
            {
                var waiting = LiveBehaviours().Where(b => !b.started).ToList();
                if (waiting.Count == 0) return;
                foreach (Behaviour b in waiting)
                {
                    if (b.started || !b.live) continue;
                    b.started = true;
                    Message(b, "Start");
                }
            }
        }

        static void ForLive(string message)
        {
            foreach (Behaviour b in LiveBehaviours().Where(b => b.started).ToList())
                if (b.live && !b.destroyed) Message(b, message);
        }

        static IEnumerable<Behaviour> LiveBehaviours()
        {
            return AllGameObjects().SelectMany(g => g.components.ToArray()).OfType<Behaviour>().Where(b => b.live && !b.destroyed);
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameStep);
            for (int i = 0; i < Math.Max(frames, 1); i++) Frame();
        }

        // ---------- scenes ----------

        internal static void RequestScene(string name)
        {
            if (inFrame) pendingScene = name;
            else LoadSceneNow(name);
        }

        static void LoadSceneNow(string name)
        {
            foreach (GameObject r in roots.ToList())
                if (!r.dontDestroy) DestroyNow(r);
            SceneManager.SetActive(name);
        }

        /// <summary>
        /// Starts the player on a scene: a fresh engine (no objects, time 0), the
        /// [RuntimeInitializeOnLoadMethod] methods of the program's scripts (the assemblies beside it
        /// that use the engine), then the scene.
        /// </summary>
        public static void Start(string scene)
        {
            Reset();
            Assembly engine = typeof(Player).Assembly;
            foreach (string file in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                Assembly a;
                try { a = Assembly.Load(AssemblyName.GetAssemblyName(file)); } catch (Exception) { continue; }
                if (!a.GetReferencedAssemblies().Any(n => n.Name == engine.GetName().Name)) continue;
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                {
                    MethodInfo[] methods;
                    try { methods = t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)).ToArray(); }
                    catch (Exception) { continue; }
                    // Each of these methods runs before the scene loads, whatever load type its
                    // attribute names, while Unity runs the default kind after the first scene has
                    // loaded.
                    foreach (MethodInfo m in methods)
                        if (m.GetParameters().Length == 0) m.Invoke(null, null);
                }
            }
            LoadSceneNow(scene);
        }

        /// <summary>Destroys every object, stops every routine and request, and sets time back to 0.</summary>
        public static void Reset()
        {
            foreach (GameObject r in roots.ToList()) DestroyNow(r);
            roots.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            Coroutines.Clear();
            pendingScene = null;
            Time.Reset();
            Random.Reset();
            WWW.Clear();
            SceneManager.ResetHandlers();
            PlayerPrefs.Reload();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
}
