// A stand-in for the Unity engine: the frame loop and the host's control surface, plus the engine's
// static services (Time, Input, Screen, Application, Debug, PlayerPrefs, SceneManager).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What a host uses to build scenes, run frames and feed the mouse.</summary>
    public static class Host
    {
        /// <summary>Set by the host: builds the named scene with new GameObject(..), AddComponent and field wiring.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Time.deltaTime of each frame; also Time.fixedDeltaTime (one FixedUpdate a frame).</summary>
        public static float FrameTime = 0.02f;
        /// <summary>Debug.Log / LogError lines, and exceptions thrown by scripts.</summary>
        public static readonly List<string> Log = new List<string>();

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static bool building, held, down, up;
        internal static int frame;
        internal static double now;
        internal static string activeScene = "", pendingScene;
        internal static Vector2 mouse;
        static readonly Queue<bool> clicks = new Queue<bool>();
        static GameObject pressed, over;
        static bool inEndOfFrame;
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>At once: destroys all scene objects, sets the active scene, runs SceneBuilder with Awake
        /// deferred, then serializer defaults and Awake on every active component in creation order.</summary>
        public static void LoadScene(string name)
        {
            foreach (var g in scene) Kill(g);
            scene.Clear(); routines.Clear(); toDestroy.Clear();
            pendingScene = null; pressed = over = null;
            activeScene = name;
            building = true;
            try { SceneBuilder?.Invoke(name); }
            finally { building = false; }
            var all = scene.ToList();
            foreach (var g in all) foreach (var c in g.components.ToList()) Defaults(c);
            foreach (var g in all) if (g.activeInHierarchy) foreach (var c in g.components.ToList()) Awake(c);
        }

        /// <summary>A fresh engine: no scene objects, no prefabs, empty PlayerPrefs, time 0, mouse released,
        /// Log and Application records cleared, default screen.</summary>
        public static void Reset()
        {
            foreach (var g in scene) Kill(g);
            scene.Clear(); routines.Clear(); toDestroy.Clear(); prefabs.Clear(); clicks.Clear();
            Resources.cache.Clear(); PlayerPrefs.ints.Clear(); Log.Clear();
            Application.openedURLs.Clear(); Application.quitRequested = false;
            now = 0; frame = 0; FrameTime = 0.02f;
            building = held = down = up = false; mouse = Vector2.zero; pressed = over = null;
            activeScene = ""; pendingScene = null;
            SetScreen(1080, 1920, new Rect(0, 0, 1080, 1920));
        }

        /// <summary>An object outside the scene (a prefab or a child of one): no messages, never found.</summary>
        public static GameObject NewPrefab(string name, Transform parent = null)
        {
            var g = new GameObject(name, false);
            if (parent != null) g.transform.SetParent(parent, false);
            return g;
        }

        /// <summary>Resources.Load&lt;GameObject&gt;(path) returns it; so does a level asset's field naming it.</summary>
        public static void RegisterPrefab(string path, GameObject prefab) => prefabs[path] = prefab;

        internal static GameObject Prefab(string key) =>
            key == null ? null : prefabs.TryGetValue(key, out var p) ? p : prefabs.Values.FirstOrDefault(g => g.name == key);

        /// <summary>One frame: input, mouse messages, Start, FixedUpdate, Update, coroutines,
        /// end-of-frame coroutines, destroys, pending scene load.</summary>
        public static void Frame()
        {
            frame++;
            now += FrameTime;
            down = up = false;
            if (clicks.Count > 0)
            {
                if (clicks.Dequeue()) down = held = true;
                else { up = true; held = false; }
            }
            MouseMessages();
            for (int i = 0; i < scene.Count; i++)
            {
                var g = scene[i];
                for (int j = 0; j < g.components.Count; j++)
                    if (g.components[j] is MonoBehaviour mb && !mb.started && mb.enabled && g.activeInHierarchy && !g.destroyed)
                    {
                        Awake(mb);
                        mb.started = true;
                        Call(mb, "Start");
                    }
            }
            // Exactly one FixedUpdate runs per frame, after Start and before Update, whereas Unity
            // runs as many fixed steps as elapsed time calls for, possibly none.
            Broadcast("FixedUpdate");
            Broadcast("Update");
            RunRoutines(false);
            inEndOfFrame = true;
            RunRoutines(true);
            inEndOfFrame = false;
            foreach (var o in toDestroy)
            {
                if (o is GameObject g) { g.parentObj?.kids.Remove(g); Kill(g); }
                else if (o is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; }
                else o.destroyed = true;
            }
            toDestroy.Clear();
            scene.RemoveAll(g => g.destroyed);
            routines.RemoveAll(c => c.done || c.owner == null);
            if (pendingScene != null) LoadScene(pendingScene);
        }

        /// <summary>Frames for that long.</summary>
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < n; i++) Frame();
        }

        /// <summary>Coroutines still running.</summary>
        public static int CoroutineCount => routines.Count(c => !c.done && c.owner != null);

        /// <summary>Press at a screen pixel (takes effect in the next Frame).</summary>
        public static void MouseDown(Vector2 screen) { mouse = screen; clicks.Enqueue(true); }
        /// <summary>Move the pointer, held or not.</summary>
        public static void MouseMove(Vector2 screen) => mouse = screen;
        /// <summary>Release (takes effect in the next Frame).</summary>
        public static void MouseUp() => clicks.Enqueue(false);

        public static void SetScreen(int width, int height, Rect safeArea)
        {
            Screen.width = width;
            Screen.height = height;
            Screen.safeArea = safeArea;
        }

        /// <summary>
        /// Marks the object, its components and its children destroyed without sending OnDisable or
        /// OnDestroy, which Unity sends to scripts being destroyed; this holds for scene loads and
        /// end-of-frame destroys alike.
        /// </summary>
        static void Kill(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            foreach (var k in g.kids) Kill(k);
        }

        /// <summary>New objects enter the scene: serializer defaults, then Awake where active (deferred while building).</summary>
        internal static void Join(List<GameObject> made)
        {
            foreach (var g in made) { g.inScene = true; scene.Add(g); }
            if (building) return;
            foreach (var g in made) foreach (var c in g.components) Defaults(c);
            foreach (var g in made) if (g.activeInHierarchy) foreach (var c in g.components.ToList()) Awake(c);
        }

        internal static void AwakeTree(GameObject g)
        {
            if (!g.activeSelf) return;
            foreach (var c in g.components.ToList()) Awake(c);
            foreach (var k in g.kids.ToList()) AwakeTree(k);
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
        }

        /// <summary>Like the engine's serializer: null public / [SerializeField] lists and arrays become empty, strings "".</summary>
        internal static void Defaults(object o)
        {
            if (!(o is MonoBehaviour || o is ScriptableObject)) return;
            for (var t = o.GetType(); t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || f.GetValue(o) != null) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(o, "");
                    else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
                }
        }

        /// <summary>Calls a script's method by name (private or public); an IEnumerator result runs as a coroutine.
        /// An exception is logged, as the engine does, and the frame goes on.</summary>
        internal static void Call(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
        {
            var key = (mb.GetType(), name, withArg);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = mb.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= (withArg ? 1 : 0));
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                var result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null);
                if (result is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (Exception ex) { Log.Add("Exception: " + ex); }
        }

        static void Broadcast(string message)
        {
            foreach (var g in scene.ToArray())
                for (int j = 0; j < g.components.Count; j++)
                    if (g.components[j] is MonoBehaviour mb && mb.started && mb.enabled && g.activeInHierarchy && !g.destroyed) Call(mb, message);
        }

        static void Send(GameObject g, string message)
        {
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour mb && mb.enabled) Call(mb, message);
        }

        /// <summary>The active scene object whose enabled collider is under the pointer; nearest centre wins, then the first created.</summary>
        static GameObject Pick()
        {
            var cam = Camera.main;
            if (cam == null) return null;
            Vector2 p = cam.ScreenToWorldPoint(mouse);
            GameObject hit = null;
            float best = float.MaxValue;
            foreach (var g in scene)
                if (g.activeInHierarchy)
                    foreach (var c in g.components)
                        if (c is Collider2D col && col.enabled)
                        {
                            float d = Vector2.Distance(p, col.Center);
                            if (d <= col.WorldRadius && d < best) { best = d; hit = g; }
                        }
            return hit;
        }

        static void MouseMessages()
        {
            var hit = Pick();
            if (hit != over)
            {
                over = hit;
                if (hit != null) Send(hit, "OnMouseEnter");
            }
            if (down)
            {
                pressed = hit;
                if (hit != null) Send(hit, "OnMouseDown");
            }
            if (hit != null) Send(hit, "OnMouseOver");
            if (held && pressed != null) Send(pressed, "OnMouseDrag");
            if (up)
            {
                if (pressed != null) Send(pressed, "OnMouseUp");
                pressed = null;
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            routines.Add(c);
            Step(c);
            return c;
        }

        static void RunRoutines(bool endOfFrame)
        {
            // Routines keep running when their object is deactivated, whereas Unity stops a
            // GameObject's coroutines when it is set inactive.
            foreach (var c in routines.ToArray())
            {
                if (c.done) continue;
                bool ready = c.kind switch
                {
                    0 => !endOfFrame && c.readyFrame <= frame,
                    1 => endOfFrame && c.readyFrame <= frame,
                    2 => !endOfFrame && now >= c.until - 1e-5,
                    _ => c.waitFor.done || c.waitFor.owner == null,
                };
                if (ready) Step(c);
            }
        }

        /// <summary>Runs a coroutine to its next yield; a nested IEnumerator runs inside it.</summary>
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.owner == null) { c.done = true; return; }
                var e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Log.Add("Exception: " + ex); c.done = true; return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                switch (e.Current)
                {
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    case Coroutine other when other.done: continue;
                    case Coroutine other: c.kind = 3; c.waitFor = other; return;
                    case WaitForSeconds w: c.kind = 2; c.until = now + w.seconds; return;
                    case WaitForEndOfFrame _: c.kind = 1; c.readyFrame = inEndOfFrame ? frame + 1 : frame; return;
                    default: c.kind = 0; c.readyFrame = frame + 1; return;
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime => Host.FrameTime;
        /// <summary>
        /// Unity keeps fixedDeltaTime as its own setting, 0.02 by default; here it follows
        /// FrameTime, so changing FrameTime changes both.
        /// </summary>
        public static float fixedDeltaTime => Host.FrameTime;
        public static float time => (float)Host.now;
    }

    public static class Input
    {
        public static Vector3 mousePosition => Host.mouse;
        /// <summary>
        /// Only the left button exists: any other button index reads as never pressed, where Unity
        /// reports the real button.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && Host.held;
        public static bool GetMouseButtonDown(int button) => button == 0 && Host.down;
        public static bool GetMouseButtonUp(int button) => button == 0 && Host.up;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static Rect safeArea { get; internal set; } = new Rect(0, 0, 1080, 1920);
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, LinuxPlayer, WebGLPlayer }

    /// <summary>Records the addresses opened and a quit request for the host.</summary>
    public static class Application
    {
        public static readonly List<string> openedURLs = new List<string>();
        public static bool quitRequested;
        /// <summary>
        /// Always LinuxPlayer here, whatever machine runs the code, unlike Unity, which reports the
        /// real platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Records the address and opens nothing, unlike Unity, which asks the system to open it.
        /// </summary>
        public static void OpenURL(string url) => openedURLs.Add(url);
        /// <summary>
        /// Only sets a flag the host can read and the frame loop goes on, whereas a Unity player
        /// shuts down.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log.Add(message?.ToString() ?? "Null");
        /// <summary>
        /// Goes to the same list as Log with no mark of error, unlike Unity, which records it as an
        /// error entry.
        /// </summary>
        public static void LogError(object message) => Log(message);
    }

    /// <summary>Saved ints, in memory.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Only ints exist, held in memory: Reset or the end of the process loses them, unlike
        /// Unity, which keeps prefs on disk between runs.
        /// </summary>
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static bool HasKey(string key) => ints.ContainsKey(key);
        /// <summary>
        /// Does nothing, since nothing is written anywhere; Saver's calls to it have no effect
        /// here.
        /// </summary>
        public static void Save() { }
        public static void DeleteAll() => ints.Clear();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of the frame (through Host.LoadScene).</summary>
        public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };
    }
}
