// Stand-in for the Unity engine's player loop: it keeps the live objects, sends MonoBehaviour
// messages in the engine's order, runs Invoke timers, end-of-frame Destroy, scene loads, and
// Time. The start program (and tests) drive it with Engine.Frame / Engine.Step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Unscaled seconds one frame lasts.</summary>
        public const float FrameTime = 0.02f;
        internal const string DontDestroyScene = "DontDestroyOnLoad";
        internal static string ActiveSceneName = "";

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Action> afterFrame = new List<Action>();
        static int building;
        static float fixedAccumulator;
        internal static bool InFrame;

        /// <summary>Raised once a frame after Update, before LateUpdate: tweens and animations advance here.</summary>
        public static event Action Ticked;
        /// <summary>Raised by Reset: stand-ins with static state clear it.</summary>
        public static event Action Resetting;
        /// <summary>Raised each frame after the MonoBehaviour FixedUpdate calls (2D physics).</summary>
        internal static event Action FixedStep;

        class Invocation { public MonoBehaviour target; public string method; public float left; public float repeat; }

        internal static void Register(GameObject g) => objects.Add(g);
        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed && !IsAsset(g)).ToList();
        static bool IsAsset(GameObject g) => g.transform == null ? g.isAsset : g.transform.root.gameObject.isAsset;

        /// <summary>A fresh world: every object gone, time and stand-in state reset (tests).</summary>
        public static void Reset()
        {
            InFrame = false;
            foreach (GameObject g in objects.Where(o => !o.destroyed && o.transform.parent == null).ToList()) DestroyNow(g);
            foreach (GameObject g in objects) g.destroyed = true;
            objects.Clear(); pendingDestroy.Clear(); invokes.Clear(); afterFrame.Clear();
            building = 0; fixedAccumulator = 0; ActiveSceneName = ""; InFrame = false;
            Time.Reset();
            Resetting?.Invoke();
        }

        /// <summary>While building a scene or prefab, messages wait until EndBuild, as the engine
        /// awakes a loaded scene only once all its objects and fields are in place.</summary>
        public static void BeginBuild() => building++;
        public static void EndBuild()
        {
            if (--building > 0) return;
            foreach (GameObject g in objects.Where(o => !o.destroyed && o.transform.parent == null).ToList()) Refresh(g);
        }

        /// <summary>Sends Awake/OnEnable/OnDisable to the components of g and its children whose active state changed.</summary>
        internal static void Refresh(GameObject g)
        {
            if (building > 0 || g.destroyed || IsAsset(g)) return;
            foreach (Transform t in g.transform.Walk())
            {
                GameObject o = t.gameObject;
                bool active = o.activeInHierarchy;
                foreach (Component c in o.components.ToArray())
                {
                    if (c.destroyed || !(c is MonoBehaviour || c is Behaviour)) continue;
                    var b = (Behaviour)c;
                    if (active && !c.awoken) { c.awoken = true; Send(c, "Awake"); }
                    if (o.destroyed) return;
                    bool on = o.activeInHierarchy && b.enabled && !c.destroyed;
                    if (on && !c.enabledCalled) { c.enabledCalled = true; Send(c, "OnEnable"); }
                    else if (!on && c.enabledCalled) { c.enabledCalled = false; Send(c, "OnDisable"); }
                }
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (m != null) break;
            }
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message on a component if its script has it.</summary>
        public static void Send(Component c, string message, object arg = null)
        {
            MethodInfo m = Find(c.GetType(), message);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// <summary>Sends a message to every live, enabled script (OnApplicationPause and the like).</summary>
        public static void Broadcast(string message, object arg = null)
        {
            foreach (Behaviour b in Behaviours().Where(b => b.isActiveAndEnabled)) Send(b, message, arg);
        }

        static List<Behaviour> Behaviours() =>
            LiveObjects().SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.awoken && !b.destroyed).ToList();

        /// <summary>Runs one frame of FrameTime unscaled seconds.</summary>
        public static void Frame()
        {
            InFrame = true;
            Time.Advance(FrameTime);
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Run("FixedUpdate");
                FixedStep?.Invoke();
            }
            Run("Update");
            RunStarts();
            RunInvokes();
            Ticked?.Invoke();
            Run("LateUpdate");
            RunDestroys();
            InFrame = false;
            foreach (Action a in afterFrame.ToList()) { afterFrame.Remove(a); a(); }
        }

        /// <summary>Like the engine, a script enabled since the last call is started before its first
        /// FixedUpdate, Update or LateUpdate, and before the delayed calls of the frame.</summary>
        static void RunStarts()
        {
            foreach (Behaviour b in Behaviours())
                if (!b.started && b.isActiveAndEnabled && !b.destroyed) { b.started = true; Send(b, "Start"); }
        }

        static void Run(string message)
        {
            RunStarts();
            foreach (Behaviour b in Behaviours()) if (b.started && b.isActiveAndEnabled) Send(b, message);
        }

        /// <summary>Runs frames until the given unscaled seconds have passed.</summary>
        public static void Step(float seconds)
        {
            for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / FrameTime)); i < n; i++) Frame();
        }

        /// <summary>Runs an action at the end of the current frame, or now outside a frame.</summary>
        internal static void AtEndOfFrame(Action a) { if (InFrame) afterFrame.Add(a); else a(); }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat) =>
            invokes.Add(new Invocation { target = target, method = method, left = time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour target, string method) =>
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour target, string method) =>
            invokes.Any(i => i.target == (object)target && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToList())
            {
                if (!invokes.Contains(i)) continue;
                if (!i.target) { invokes.Remove(i); continue; }
                i.left -= Time.deltaTime;
                if (i.left > 1e-6f) continue;
                if (i.repeat > 0) i.left += i.repeat; else invokes.Remove(i);
                MethodInfo m = Find(i.target.GetType(), i.method);
                if (m == null) { Debug.LogError($"Trying to Invoke method: {i.target.GetType().Name}.{i.method} couldn't be called."); continue; }
                try { m.Invoke(i.target, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            pendingDestroy.Add((obj, Time.time + t));
            if (!InFrame) RunDestroys();
        }

        static void RunDestroys()
        {
            foreach (var (obj, time) in pendingDestroy.ToList())
            {
                if (time > Time.time + 1e-6f) continue;
                pendingDestroy.Remove((obj, time));
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                foreach (Transform t in g.transform.Walk().Reverse().ToList())
                {
                    GameObject o = t.gameObject;
                    foreach (Component c in o.components.ToArray()) DestroyComponent(c);
                    o.destroyed = true;
                    objects.Remove(o);
                }
                g.transform.parentValue?.children.Remove(g.transform);
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.enabledCalled) { c.enabledCalled = false; Send(c, "OnDisable"); }
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
            invokes.RemoveAll(i => i.target == (object)c);
        }

        /// <summary>Unloads the active scene (all but DontDestroyOnLoad objects and assets) and makes name active.</summary>
        internal static void SwitchScene(string name)
        {
            foreach (GameObject g in LiveObjects().Where(g => g.transform.parent == null && g.sceneName != DontDestroyScene).ToList())
                DestroyNow(g);
            pendingDestroy.RemoveAll(p => !p.obj);
            ActiveSceneName = name;
        }
    }

    /// <summary>Instantiate: copies an object and its children as the engine does, remapping references inside the copy.</summary>
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, (Vector3, Quaternion)? place)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.CloneAsset();
            var map = new Dictionary<object, object>();
            Engine.BeginBuild();
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                copy.isAsset = false;
                copy.sceneName = Engine.ActiveSceneName;
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                if (parent != null) copy.transform.SetParent(parent, worldStays);
                if (place.HasValue) { copy.transform.position = place.Value.Item1; copy.transform.rotation = place.Value.Item2; }
                else if (parent == null) { copy.transform.localPosition = source.transform.position; }
            }
            finally { Engine.EndBuild(); }
            Engine.Refresh(copy);
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, activeSelfValue = src.activeSelfValue };
            map[src] = g;
            foreach (Component c in src.components.Where(x => !x.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
                if (n is Behaviour b) b.enabled = ((Behaviour)c).enabled;
            }
            Transform t = g.transform;
            t.localPosition = src.transform.localPosition; t.localEulerAngles = src.transform.localEulerAngles; t.localScale = src.transform.localScale;
            if (src.transform is RectTransform r && t is RectTransform rt) { rt.sizeDelta = r.sizeDelta; rt.anchorMin = r.anchorMin; rt.anchorMax = r.anchorMax; rt.pivot = r.pivot; }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.parentValue = t; t.children.Add(cc.transform);
            }
            return g;
        }

        static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        /// <summary>The game's scripts keep their serialized fields (public or [SerializeField]);
        /// the stand-ins' own components keep all their fields.</summary>
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engineType = t.Assembly == EngineAssembly;
                    if (f.IsInitOnly && !engineType) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsNotSerialized || f.FieldType.IsSubclassOf(typeof(Delegate)) && !engineType) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        internal static object Remap(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case string _: return v;
                case Object o: return map.TryGetValue(o, out object m) ? m : o;
                case Delegate d:
                    return Delegate.Combine(d.GetInvocationList().Select(x =>
                        x.Target != null && map.TryGetValue(x.Target, out object nt) ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x).ToArray());
                case Array a:
                    {
                        Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                        return n;
                    }
                case System.Collections.IList l when v.GetType().IsGenericType:
                    {
                        var n = (System.Collections.IList)Activator.CreateInstance(v.GetType());
                        foreach (object x in l) n.Add(Remap(x, map));
                        return n;
                    }
            }
            Type type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || type.Namespace == "System" || !(type.IsSerializable || type.Assembly == EngineAssembly)) return v;
            if (type.IsValueType && type.Assembly == EngineAssembly) return v;
            object copy = type.IsValueType ? v : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, Remap(f.GetValue(v), map));
            return copy;
        }
    }

    public static partial class Time
    {
        /// <summary>
        /// deltaTime keeps the frame's value during the FixedUpdate calls that Frame makes, unlike
        /// Unity, where it reads as fixedDeltaTime inside FixedUpdate.
        /// </summary>
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This counts only the frames that have run, not wall-clock time, unlike Unity, where it
        /// follows the real clock.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        /// <summary>
        /// This is the same as time and is not restarted when SceneManager loads a scene, unlike
        /// Unity, which starts it again at each load.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Each frame adds exactly the unscaled seconds given here (FrameTime from Frame), so time
        /// in this stub moves in fixed 0.02 steps, unlike Unity, where a frame's length follows the
        /// real clock.
        /// </summary>
        internal static void Advance(float unscaled)
        {
            unscaledDeltaTime = unscaled; unscaledTime += unscaled;
            deltaTime = unscaled * timeScale; time += deltaTime;
            frameCount++;
        }
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0; frameCount = 0; timeScale = 1; fixedDeltaTime = 0.02f; }
    }

    public static partial class Debug
    {
        /// <summary>Stand-in only: where log lines go (the console by default).</summary>
        public static Action<string> Output = Console.WriteLine;
        public static void Log(object message) => Output?.Invoke(message?.ToString() ?? "Null");
        /// <summary>
        /// The context object is dropped here, unlike Unity, where it links the log line to that
        /// object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Output?.Invoke("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Output?.Invoke("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e) => Output?.Invoke("Exception: " + e);
        /// <summary>
        /// These draw nothing in this stub, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public enum RuntimePlatform { WindowsEditor, OSXEditor, LinuxEditor, Android, IPhonePlayer, LinuxPlayer }

    public static partial class Application
    {
        /// <summary>
        /// The platform is a settable field that starts as LinuxPlayer, and isEditor and isPlaying
        /// are fixed, unlike Unity, which reports where the game actually runs.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        /// <summary>Stand-in only: the last address the game asked to open.</summary>
        public static string LastOpenedURL;
        /// <summary>
        /// Nothing is opened in this stub: the address is only recorded and logged, unlike Unity,
        /// which hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { LastOpenedURL = url; Debug.Log("Open URL: " + url); }
        public static bool quitRequested;
        /// <summary>
        /// The process keeps running here: only the flag is set and OnApplicationQuit is sent,
        /// unlike a Unity player, which exits.
        /// </summary>
        public static void Quit() { quitRequested = true; Broadcast("OnApplicationQuit"); }
        static void Broadcast(string m) => Engine.Broadcast(m);
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static partial class Screen
    {
        /// <summary>
        /// These are settable fields with fixed defaults, unlike Unity, where width, height and dpi
        /// are read-only and come from the real screen or window.
        /// </summary>
        public static int width = 1920, height = 1080;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static float dpi = 160;
    }
}

namespace UnityEngine.SceneManagement
{
    // Stand-in for the engine's scene manager: a scene is built by the builder that the start
    // program registered under its name (the engine would read the scene file).
    public enum LoadSceneMode { Single, Additive }

    public partial struct Scene
    {
        public Scene(string name) { this.name = name; }
        public string name { get; }
        /// <summary>
        /// The index is the position in the order RegisterBuilder was called, not a place in
        /// Unity's build settings.
        /// </summary>
        public int buildIndex => SceneManager.BuildIndex(name);
        public bool IsValid() => !string.IsNullOrEmpty(name);
    }

    public static partial class SceneManager
    {
        static readonly List<(string name, Action build)> builders = new List<(string, Action)>();
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Clearing the subscribers on Engine.Reset is done only by this stub, so each test starts
        /// with no sceneLoaded handlers.
        /// </summary>
        static SceneManager() { Engine.Resetting += () => { sceneLoaded = null; }; }

        /// <summary>Stand-in only: how a scene of this name is made.</summary>
        public static void RegisterBuilder(string name, Action build)
        {
            builders.RemoveAll(b => b.name == name);
            builders.Add((name, build));
        }
        internal static int BuildIndex(string name) => builders.FindIndex(b => b.name == name);

        public static Scene GetActiveScene() => new Scene(Engine.ActiveSceneName);
        public static void LoadScene(int index) => LoadScene(builders[index].name);
        public static void LoadScene(string name) => LoadScene(name, LoadSceneMode.Single);
        /// <summary>Like the engine, the load happens at the end of the current frame.</summary>
        public static void LoadScene(string name, LoadSceneMode mode) => Engine.AtEndOfFrame(() => Load(name, mode));

        static void Load(string name, LoadSceneMode mode)
        {
            int i = BuildIndex(name);
            if (i < 0) throw new ArgumentException($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
            if (mode == LoadSceneMode.Single) Engine.SwitchScene(name);
            Engine.BeginBuild();
            try { builders[i].build(); }
            finally { Engine.EndBuild(); }
            sceneLoaded?.Invoke(new Scene(name), mode);
        }
    }
}
