// Stand-in for the Unity engine's player loop. The host drives it: it registers scenes, prefabs and
// layers, runs the [RuntimeInitializeOnLoadMethod] methods and calls Frame once a frame. A frame
// advances Time, then runs Start, Update, coroutines, animator states, trigger contacts,
// LateUpdate, OnGUI and the end-of-frame coroutines, in the engine's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal enum Phase { Update, EndOfFrame }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        internal static readonly Dictionary<int, string> layers = new Dictionary<int, string>();
        static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static bool inFrame;
        static string pendingScene;
        static AsyncOperation pendingOp;

        public static string SceneName { get; private set; } = "";
        /// <summary>Exceptions thrown by scripts; the engine logs them and goes on, as Unity does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static readonly List<string> GUILabels = new List<string>();
        public static readonly List<string> PlayedSounds = new List<string>();
        public static bool QuitRequested { get; internal set; }
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static string pressedGUI;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void RegisterLayer(int layer, string name) => layers[layer] = name;
        public static void RegisterPrefab(string resourcesPath, Object prefab)
        {
            var go = prefab as GameObject ?? ((Component)prefab).gameObject;
            foreach (var g in go.transform.Hierarchy())
            {
                g.asset = true;
                objects.Remove(g);
            }
            go.active = true;
            prefabs[resourcesPath] = go;
        }

        public static void RunRuntimeInitializeMethods(Assembly assembly)
        {
            var methods = assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Select(m => (m, a: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(p => p.a != null)
                .OrderBy(p => p.a.loadType == RuntimeInitializeLoadType.BeforeSceneLoad ? 0 : 1);
            foreach (var (m, _) in methods) Run(() => m.Invoke(null, null));
        }

        /// <summary>Presses a key for the next frame (Input.GetKeyDown).</summary>
        public static void PressKey(KeyCode key) => keysDown.Add(key);
        /// <summary>Presses the IMGUI button with this label in the next frame's OnGUI.</summary>
        public static void PressGUI(string label) => pressedGUI = label;

        /// <summary>Loads a registered scene at once: everything not kept goes, then the scene is built.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) throw new ArgumentException("No scene named " + name);
            foreach (var g in SceneObjects(true).Where(g => g.transform.parent == null && !g.keep).ToArray()) DestroyNow(g);
            SceneName = name;
            build();
        }

        internal static void LoadSceneLater(string name, AsyncOperation op = null)
        {
            pendingScene = name;
            pendingOp = op;
        }

        /// <summary>Destroys every object, forgets the prefabs and resets time, for a new world.</summary>
        public static void Reset()
        {
            foreach (var g in objects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(g);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            prefabs.Clear();
            contacts.Clear();
            Resources.Clear();
            PlayerPrefs.Reload();
            Exceptions.Clear();
            GUILabels.Clear();
            PlayedSounds.Clear();
            keysDown.Clear();
            pressedGUI = null;
            pendingScene = null;
            QuitRequested = false;
            SceneName = "";
            Time.Reset();
        }

        public static void Frame(float seconds)
        {
            inFrame = true;
            Time.Advance(seconds);
            if (pendingScene != null)
            {
                var s = pendingScene;
                var op = pendingOp;
                pendingScene = null;
                pendingOp = null;
                LoadScene(s);
                op?.Complete();
            }
            StartPending();
            foreach (var mb in behaviours.ToArray())
                if (mb.callbacks.update != null && mb.started && mb.isActiveAndEnabled) Run(mb.callbacks.update);
            StepCoroutines(Phase.Update);
            Animator.StepAll();
            // Trigger contacts are checked once a frame, after Update and the animators; Unity
            // sends OnTriggerEnter from its physics step, which runs before Update.
            Collider.StepTriggers(contacts);
            foreach (var mb in behaviours.ToArray())
                if (mb.callbacks.lateUpdate != null && mb.started && mb.isActiveAndEnabled) Run(mb.callbacks.lateUpdate);
            GUILabels.Clear();
            // OnGUI is called once a frame here; Unity calls it several times a frame, once for
            // each GUI event such as Layout and Repaint.
            foreach (var mb in behaviours.ToArray())
                if (mb.callbacks.onGUI != null && mb.started && mb.isActiveAndEnabled) Run(mb.callbacks.onGUI);
            pressedGUI = null;
            StepCoroutines(Phase.EndOfFrame);
            keysDown.Clear();
            inFrame = false;
            FlushDestroyed();
        }

        /// <summary>Sends OnApplicationPause, OnApplicationFocus or OnApplicationQuit to every script.</summary>
        public static void SendApplicationPause(bool paused) => Broadcast(mb => mb.callbacks.pause, paused);
        public static void SendApplicationFocus(bool focus) => Broadcast(mb => mb.callbacks.focus, focus);
        public static void SendApplicationQuit()
        {
            foreach (var mb in behaviours.ToArray()) if (mb.callbacks.quit != null && mb.isActiveAndEnabled) Run(mb.callbacks.quit);
            PlayerPrefs.Save();
        }
        static void Broadcast(Func<MonoBehaviour, Action<bool>> pick, bool value)
        {
            foreach (var mb in behaviours.ToArray())
            {
                var a = pick(mb);
                if (a != null && mb.isActiveAndEnabled) Run(() => a(value));
            }
        }

        static void StartPending()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                var pending = behaviours.Where(mb => !mb.started && mb.isActiveAndEnabled).ToArray();
                if (pending.Length == 0) return;
                foreach (var mb in pending)
                {
                    if (mb.started || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    if (mb.callbacks.start != null) Run(mb.callbacks.start);
                }
            }
        }

        static void StepCoroutines(Phase phase)
        {
            foreach (var c in coroutines.ToArray()) if (!c.done) c.Step(phase, false);
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Run(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
                Exceptions.Add(e);
                Debug.LogException(e);
            }
        }

        internal static IEnumerable<GameObject> SceneObjects(bool includeInactive) =>
            objects.Where(g => !g.destroyed && !g.asset && (includeInactive || g.activeInHierarchy)).ToArray();

        // ---- lifecycle ----

        internal sealed class Callbacks
        {
            public Action awake, onEnable, start, update, lateUpdate, onGUI, onDisable, onDestroy, quit;
            public Action<Collider> trigger;
            public Action<bool> pause, focus;
        }

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        /// <summary>
        /// FixedUpdate, OnTriggerStay, OnTriggerExit and the collision messages are not in this
        /// list, so they are never called here, unlike in Unity.
        /// </summary>
        static readonly string[] magic = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnGUI", "OnDisable", "OnDestroy", "OnApplicationQuit", "OnTriggerEnter", "OnApplicationPause", "OnApplicationFocus" };

        // Looks on the most derived type first, private methods included.
        internal static MethodInfo FindMagic(Type type, string name)
        {
            if (!methodCache.TryGetValue(type, out var found))
            {
                found = new Dictionary<string, MethodInfo>();
                foreach (var n in magic)
                    for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                    {
                        // Only methods returning void are matched, so a Start declared as
                        // IEnumerator is never called here, while Unity runs such a Start as a
                        // coroutine.
                        var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .FirstOrDefault(x => x.Name == n && x.ReturnType == typeof(void) && x.GetParameters().Length == (n.StartsWith("OnTrigger") || n.StartsWith("OnApplicationP") || n == "OnApplicationFocus" ? 1 : 0));
                        if (m != null) { found[n] = m; break; }
                    }
                methodCache[type] = found;
            }
            return found.TryGetValue(name, out var mi) ? mi : null;
        }

        internal static void CallOptional(object target, string name)
        {
            var m = FindMagic(target.GetType(), name);
            if (m != null) Run(() => m.Invoke(target, null));
        }

        static Callbacks Bind(MonoBehaviour mb)
        {
            Type type = mb.GetType();
            T D<T>(string n) where T : Delegate
            {
                var m = FindMagic(type, n);
                return m == null ? null : (T)Delegate.CreateDelegate(typeof(T), mb, m);
            }
            return new Callbacks
            {
                awake = D<Action>("Awake"), onEnable = D<Action>("OnEnable"), start = D<Action>("Start"),
                update = D<Action>("Update"), lateUpdate = D<Action>("LateUpdate"), onGUI = D<Action>("OnGUI"),
                onDisable = D<Action>("OnDisable"), onDestroy = D<Action>("OnDestroy"), quit = D<Action>("OnApplicationQuit"),
                trigger = D<Action<Collider>>("OnTriggerEnter"), pause = D<Action<bool>>("OnApplicationPause"),
                focus = D<Action<bool>>("OnApplicationFocus"),
            };
        }

        // Awake once, then OnEnable when enabled; called when the behaviour becomes active.
        internal static void Activate(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                mb.callbacks = Bind(mb);
                behaviours.Add(mb);
                if (mb.callbacks.awake != null) Run(mb.callbacks.awake);
            }
            if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                if (mb.callbacks.onEnable != null) Run(mb.callbacks.onEnable);
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            if (mb.callbacks.onDisable != null) Run(mb.callbacks.onDisable);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabled) Activate(mb);
            else Deactivate(mb);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (nowActive)
                foreach (var an in go.GetComponentsInChildren<Animator>()) if (an.enabled) an.Restart();
            foreach (var g in go.transform.Hierarchy().ToArray())
            {
                if (g != go && !g.active) continue;
                foreach (var c in g.components.ToArray())
                {
                    if (nowActive)
                    {
                        if (c is MonoBehaviour mb) Activate(mb);
                    }
                    else if (c is MonoBehaviour mb)
                    {
                        foreach (var co in mb.coroutines.ToArray()) co.Stop();
                        Deactivate(mb);
                    }
                }
            }
        }

        // ---- destruction ----

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            // Outside Frame, as when the host builds a scene between frames, the object is
            // destroyed at once; Unity always delays Destroy until after the current update loop.
            if (inFrame) { if (!toDestroy.Contains(obj)) toDestroy.Add(obj); }
            else DestroyNow(obj);
        }

        static void FlushDestroyed()
        {
            while (toDestroy.Count > 0)
            {
                var list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) DestroyNow(c);
                go.transform.SetParent(null, false);
                go.destroyed = true;
                go.transform.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    foreach (var co in mb.coroutines.ToArray()) co.Stop();
                    Deactivate(mb);
                    if (mb.awoken && mb.callbacks.onDestroy != null) Run(mb.callbacks.onDestroy);
                    behaviours.Remove(mb);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitFor;
        float resumeAt;
        int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
        internal bool Runs(IEnumerator routine) => stack.Contains(routine);

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal void Step(Engine.Phase phase, bool first)
        {
            if (!first)
            {
                switch (waitFor)
                {
                    case WaitForEndOfFrame _: if (phase != Engine.Phase.EndOfFrame) return; break;
                    case WaitForSeconds _: if (phase != Engine.Phase.Update || yieldFrame == Time.frameCount || Time.time < resumeAt) return; break;
                    case Coroutine c: if (phase != Engine.Phase.Update || !c.done) return; break;
                    case AsyncOperation op: if (phase != Engine.Phase.Update || !op.isDone) return; break;
                    default: if (phase != Engine.Phase.Update || yieldFrame == Time.frameCount) return; break;
                }
            }
            waitFor = null;
            while (!done)
            {
                bool more = false;
                IEnumerator top = stack.Peek();
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.Exceptions.Add(e); Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitFor = y;
                yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        float until = -1;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1;
                return false;
            }
        }
    }

    /// <summary>
    /// Only isDone is kept; Unity's AsyncOperation also has progress, allowSceneActivation and a
    /// completed event, none of which exist in this stub.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        internal void Complete() => isDone = true;
    }
}
