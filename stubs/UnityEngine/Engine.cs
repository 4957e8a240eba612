// Stand-in for the Unity engine's player loop: simulated time, the frame order (Start, physics,
// Update, Invoke, coroutines, LateUpdate, end-of-frame Destroy), scenes from a build list, and a
// small host API (EngineHost) through which a program or a test plays the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const int DontDestroyScene = -1, PrefabScene = -2;
        internal static List<GameObject> Objects = new List<GameObject>();
        internal static Scene Active;
        internal static List<KeyValuePair<string, Action>> BuildList = new List<KeyValuePair<string, Action>>();
        internal static int FrameCount, PointerDownFrame = -1;
        internal static bool PointerHeld;
        internal static Dictionary<KeyCode, int> KeysDown = new Dictionary<KeyCode, int>();
        internal static float FixedAccumulator;
        static int sceneHandles;
        static bool building;
        static List<Component> pendingAwake = new List<Component>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Invocation> invokes = new List<Invocation>();
        static List<Object> destroyQueue = new List<Object>();
        static int pendingScene = -1, pendingFrame;
        static AsyncOperation pendingOp;
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        class Invocation { public MonoBehaviour owner; public string method; public float at, rate; }

        internal static void Register(GameObject go) { go.scene = Active.handle; Objects.Add(go); }

        internal static IEnumerable<T> All<T>() where T : Component
        {
            return Objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed).ToList();
        }

        // ---- lifecycle ----
        internal static void Awaken(Component c)
        {
            if (building) { pendingAwake.Add(c); return; }
            if (c.awoken || c.destroyed || !c.gameObject.activeInHierarchy) return;
            c.awoken = true;
            if (c is MonoBehaviour)
            {
                Send(c, "Awake");
                if (((Behaviour)c).enabled) Send(c, "OnEnable");
            }
        }
        internal static void Awaken(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList()) Awaken(c);
            foreach (Transform child in go.transform) Awaken(child.gameObject);
        }
        internal static void Deactivated(GameObject go)
        {
            foreach (var co in coroutines)
                if (co.owner.gameObject == go || IsChildOf(co.owner.transform, go.transform)) co.done = true;
        }
        static bool IsChildOf(Transform t, Transform root)
        {
            for (Transform p = t.parent; p != null; p = p.parent) if (p == root) return true;
            return false;
        }

        internal static bool Send(Component c, string method, params object[] args)
        {
            string key = c.GetType().FullName + "." + method + args.Length;
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                methods[key] = m;
            }
            if (m == null) return false;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }

        internal static void SendToAll(string method, params object[] args)
        {
            foreach (MonoBehaviour mb in All<MonoBehaviour>()) if (mb.awoken) Send(mb, method, args);
        }

        internal static void Destroy(Object obj)
        {
            if (obj) destroyQueue.Add(obj);
        }
        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyNow(c);
                go.destroyed = true;
                go.transform.parent?.RemoveChild(go.transform);
                Objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour && c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                // Destroying a Transform on its own here marks it destroyed and keeps it on the
                // object, with no error, unlike Unity, which refuses to destroy a Transform, logs
                // an error and leaves it as it was.
                if (!(c is Transform)) c.gameObject.RemoveComponent(c);
            }
            else obj.destroyed = true;
        }

        /// <summary>Points a clone's references to objects of the cloned hierarchy at their copies.</summary>
        internal static void RemapFields(Component c, Dictionary<object, object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v != null && !(v is Transform && f.DeclaringType == typeof(Transform)) && map.TryGetValue(v, out object copy)) f.SetValue(c, copy);
                }
        }

        // ---- coroutines and invokes ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }
        static void Advance(Coroutine co)
        {
            try
            {
                if (co.done || !co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e) { co.done = true; Debug.LogException(e); return; }
            object y = co.routine.Current;
            co.frame = FrameCount;
            co.wait = y;
            if (y is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
            else if (y is WaitForSecondsRealtime wr) co.resumeAt = Time.realtimeSinceStartup + wr.waitTime;
            else if (y is IEnumerator nested) co.wait = StartCoroutine(co.owner, nested);
        }
        static bool Ready(Coroutine co)
        {
            if (FrameCount <= co.frame) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.time >= co.resumeAt;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= co.resumeAt;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case Coroutine child: return child == null || child.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }
        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + delay, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && i.method == method);
        }

        // ---- scenes ----
        internal static AsyncOperation RequestLoad(int index, bool async)
        {
            if (index < 0 || index >= BuildList.Count)
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            pendingScene = index;
            pendingFrame = FrameCount + (async ? 2 : 1);
            pendingOp = new AsyncOperation();
            return pendingOp;
        }
        internal static int IndexOf(string sceneName)
        {
            // Only the exact scene name matches here, unlike Unity, whose LoadScene also accepts
            // the scene's path.
            int index = BuildList.FindIndex(s => s.Key == sceneName);
            if (index < 0)
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            return index;
        }
        internal static Scene SceneAt(int index)
        {
            return new Scene(index >= 0 && index < BuildList.Count ? BuildList[index].Key : null, index, -1);
        }
        internal static void LoadNow(int index)
        {
            Scene old = Active;
            foreach (GameObject go in Objects.Where(g => g.scene == old.handle && g.transform.parent == null).ToList()) DestroyNow(go);
            Active = new Scene(BuildList[index].Key, index, ++sceneHandles);
            building = true;
            try { BuildList[index].Value(); }
            finally { building = false; }
            List<Component> awake = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (Component c in awake) Awaken(c);
            AsyncOperation op = pendingOp;
            pendingOp = null;
            if (op != null) op.done = true;
            SceneManager.RaiseActiveSceneChanged(old, Active);
        }

        // ---- the frame ----
        internal static void Frame(float dt)
        {
            FrameCount++;
            // The frame's delta is dt times timeScale with no cap here, unlike Unity, which clamps
            // it to Time.maximumDeltaTime.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += dt;
            if (pendingScene >= 0 && FrameCount >= pendingFrame)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadNow(index);
            }
            foreach (MonoBehaviour mb in All<MonoBehaviour>())
                if (mb.awoken && !mb.started && mb.enabled && !mb.destroyed) { mb.started = true; Send(mb, "Start"); }
            FixedAccumulator += Time.deltaTime;
            // The fixed-step loop has no cap here either, so one long dt passed to Frame runs
            // every step it owes, where Unity's clamp through Time.maximumDeltaTime limits the
            // steps in one frame.
            while (FixedAccumulator >= Time.fixedDeltaTime)
            {
                FixedAccumulator -= Time.fixedDeltaTime;
                Physics2D.Step(Time.fixedDeltaTime);
            }
            foreach (MonoBehaviour mb in All<MonoBehaviour>())
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "Update");
            foreach (Invocation inv in invokes.ToList())
            {
                if (!inv.owner) { invokes.Remove(inv); continue; }
                if (Time.time < inv.at || !inv.owner.gameObject.activeInHierarchy) continue;
                inv.at += inv.rate;
                Send(inv.owner, inv.method);
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!co.done && (!co.owner || !co.owner.gameObject.activeInHierarchy)) co.done = true;
                if (!co.done && Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(co => co.done);
            foreach (MonoBehaviour mb in All<MonoBehaviour>())
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "LateUpdate");
            foreach (Component c in All<Component>()) c.EngineTick(Time.deltaTime);
            Camera.CheckVisibility();
            List<Object> destroyed = destroyQueue;
            destroyQueue = new List<Object>();
            foreach (Object obj in destroyed) DestroyNow(obj);
        }

        internal static void Reset()
        {
            Objects = new List<GameObject>();
            BuildList.Clear();
            pendingAwake.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); KeysDown.Clear();
            pendingScene = -1; pendingOp = null; building = false;
            FrameCount = 0; PointerDownFrame = -1; PointerHeld = false; FixedAccumulator = 0;
            Active = default(Scene);
            Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0;
            Time.timeScale = 1;
            SceneManager.ClearListeners();
            Physics2D.Reset();
            PlayerPrefs.Reload();
            Application.Reset();
        }

        /// <summary>Sets the static fields of the game's assemblies back to their initial values, as the
        /// editor's domain reload does before each play.</summary>
        internal static void ReloadDomain()
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine")) continue;
                if (a.GetName().Name != "Assembly-CSharp" && a.GetName().Name != "GoogleMobileAds") continue;
                foreach (Type t in a.GetTypes())
                {
                    if (t.ContainsGenericParameters || t.IsDefined(typeof(CompilerGeneratedAttribute), false)) continue;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                    if (t.TypeInitializer == null) continue;
                    // Reflection won't run a type initializer twice; a call from emitted code does.
                    var rerun = new DynamicMethod("reload", null, Type.EmptyTypes, t.Module, true);
                    ILGenerator il = rerun.GetILGenerator();
                    il.Emit(OpCodes.Call, t.TypeInitializer);
                    il.Emit(OpCodes.Ret);
                    rerun.Invoke(null, null);
                }
            }
        }
    }

    /// <summary>What a program or a test does in the engine's place: the build list, the frames, the
    /// player's pointer and keys, the network, and pause/quit.</summary>
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>A fresh engine: no objects, scenes or time, saves in the given folder, and the
        /// game's static state as after a domain reload.</summary>
        public static void Reset(string persistentDataPath)
        {
            Engine.Reset();
            Application.persistentDataPath = persistentDataPath;
            Engine.ReloadDomain();
        }
        public static void AddScene(string name, Action build) { Engine.BuildList.Add(new KeyValuePair<string, Action>(name, build)); }
        /// <summary>Loads build index 0, as the player does on start.</summary>
        public static void Boot() { Engine.LoadNow(0); }
        public static void Step() { Engine.Frame(FrameTime); }
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += FrameTime) Engine.Frame(FrameTime);
        }
        /// <summary>Keeps an object out of the scene, as a prefab asset that Instantiate copies.</summary>
        public static void MakePrefab(GameObject go)
        {
            go.scene = Engine.PrefabScene;
            Engine.Objects.Remove(go);
            foreach (Transform child in go.transform) MakePrefab(child.gameObject);
        }
        /// <summary>The first object of that name, active or not (what the host inspects).</summary>
        public static GameObject Find(string name) { return Engine.Objects.FirstOrDefault(g => g.name == name); }

        public static void PointerDown() { Engine.PointerHeld = true; Engine.PointerDownFrame = Engine.FrameCount + 1; }
        public static void PointerUp() { Engine.PointerHeld = false; }
        public static void Tap() { PointerDown(); Step(); PointerUp(); }
        public static void PressKey(KeyCode key) { Engine.KeysDown[key] = Engine.FrameCount + 1; Step(); }
        public static void SetReachability(NetworkReachability reachability) { Application.internetReachability = reachability; }
        public static void Pause(bool paused) { Engine.SendToAll("OnApplicationPause", paused); }
        public static void Quit()
        {
            Engine.SendToAll("OnApplicationQuit");
            foreach (GameObject go in Engine.Objects.Where(g => g.transform.parent == null).ToList()) Engine.DestroyNow(go);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class Input
    {
        /// <summary>
        /// Only button 0 ever reports here, so buttons 1 and 2 always give false, unlike Unity,
        /// which reports the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.PointerDownFrame == Engine.FrameCount; }
        public static bool GetMouseButton(int button) { return button == 0 && Engine.PointerHeld; }
        public static bool GetKeyDown(KeyCode key) { return Engine.KeysDown.TryGetValue(key, out int f) && f == Engine.FrameCount; }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        /// <summary>
        /// Always false in this stub, unlike Unity, where it stays true until the realtime wait has
        /// passed; the wait is timed only by Advance and by the WaitForSecondsRealtime case in
        /// Engine.Ready, which comes before the CustomYieldInstruction case.
        /// </summary>
        public override bool keepWaiting { get { return false; } }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool isDone { get { return done; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly int handle;
        public string name { get; }
        public int buildIndex { get; }
        internal Scene(string name, int buildIndex, int handle) { this.name = name; this.buildIndex = buildIndex; this.handle = handle; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, Scene> activeSceneChanged;
        internal static void RaiseActiveSceneChanged(Scene previous, Scene next) { activeSceneChanged?.Invoke(previous, next); }
        internal static void ClearListeners() { activeSceneChanged = null; }
        public static Scene GetActiveScene() { return Engine.Active; }
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(sceneBuildIndex, false); }
        public static void LoadScene(string sceneName)
        {
            int index = Engine.IndexOf(sceneName);
            if (index >= 0) Engine.RequestLoad(index, false);
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.RequestLoad(sceneBuildIndex, true); }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            int index = Engine.IndexOf(sceneName);
            return index >= 0 ? Engine.RequestLoad(index, true) : null;
        }
    }

    public static class SceneUtility
    {
        /// <summary>The path of the scene at that place in the build list, or "" past its end.</summary>
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            string name = Engine.SceneAt(buildIndex).name;
            // The path is always built from the scene's name under Assets/Scenes, unlike Unity,
            // which returns the path the scene really has in the build settings.
            return name == null ? "" : "Assets/Scenes/" + name + ".unity";
        }
    }
}
