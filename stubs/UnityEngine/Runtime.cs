// Stand-in for the Unity engine's runtime services: Time, Debug, Application, Screen, Input,
// LayerMask, PlayerPrefs (kept in a file under persistentDataPath), cameras, canvases, renderers
// and materials, audio, plain trigger physics, the plain animator, IMGUI and the attributes the
// scripts carry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for Unity's runtime services, with state that the host drives: the host advances
    /// Time, sets pressed keys and GUI buttons, and steps Animators and trigger contacts each
    /// frame, while PlayerPrefs keeps its values in a text file under persistentDataPath. Cameras,
    /// renderers, colliders and the GUI keep only the data and checks the scripts use, with no
    /// rendering or physics simulation.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
            unscaledTime += seconds;
            // realtimeSinceStartup grows only by the seconds the host passes in, not with the wall
            // clock as in Unity.
            realtimeSinceStartup += seconds;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        /// <summary>Set by the host: true in a development build.</summary>
        public static bool isDebugBuild { get; set; }
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Set by the host.</summary>
        public static string version { get; set; } = "1.0";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        /// <summary>
        /// isEditor and isPlaying are fixed here, and platform can be set, with Android as the
        /// default, while Unity reports the real player.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string persistentDataPath
        {
            get
            {
                // The data path comes from GAME_DATA_PATH or else a temporary folder, and it is
                // created on every read, unlike Unity's per-application folder.
                var p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "maze-game-data");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static void Quit()
        {
            Engine.SendApplicationQuit();
            Engine.QuitRequested = true;
        }
        /// <summary>
        /// Only logs the address, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 400;
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public struct LayerMask
    {
        public int value;
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        public static int NameToLayer(string name)
        {
            int i = Array.IndexOf(builtIn, name);
            if (i >= 0) return i;
            foreach (var l in Engine.layers) if (l.Value == name) return l.Key;
            return -1;
        }
        public static string LayerToName(int layer) => layer < builtIn.Length ? builtIn[layer] ?? "" : Engine.layers.TryGetValue(layer, out var n) ? n : "";
        public static implicit operator int(LayerMask m) => m.value;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Reload() => values = null;

        // One line a key: type letter, the key escaped, then the value escaped.
        static Dictionary<string, object> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, object>();
            if (File.Exists(FilePath))
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    var parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string key = Uri.UnescapeDataString(parts[1]), v = Uri.UnescapeDataString(parts[2]);
                    values[key] = parts[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                        : parts[0] == "f" ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
                }
            return values;
        }

        public static int GetInt(string key, int defaultValue = 0) => Values().TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values().TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values().TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Values()[key] = value;
        public static void SetFloat(string key, float value) => Values()[key] = value;
        public static void SetString(string key, string value) => Values()[key] = value;
        public static bool HasKey(string key) => Values().ContainsKey(key);
        public static void DeleteKey(string key) => Values().Remove(key);
        public static void DeleteAll() => Values().Clear();

        /// <summary>
        /// Changes reach the file only when Save is called, while Unity also saves them when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var p in Values())
            {
                string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
                string v = p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Uri.EscapeDataString(p.Key)).Append('\t').Append(Uri.EscapeDataString(v)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }
    }

    public class Camera : Behaviour
    {
        public float aspect => (float)Screen.width / Screen.height;
        public static Camera main =>
            Engine.SceneObjects(false).Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        /// <summary>
        /// Applies no projection or camera transform: the point is only shifted by half the screen,
        /// unlike Unity.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, p.z);
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Returns a new Shader for any name, while Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        public Material(Shader shader) { this.shader = shader; name = shader?.name; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
            foreach (var v in source.vectors) vectors[v.Key] = v.Value;
        }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 mainTextureOffset { get; set; }
        public void SetVector(string property, Vector4 value) => vectors[property] = value;
        public Vector4 GetVector(string property) => vectors.TryGetValue(property, out var v) ? v : Vector4.zero;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material[] sharedMaterials { get; set; } = new Material[0];
        public Material sharedMaterial
        {
            get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
            set => sharedMaterials = new[] { value };
        }
        /// <summary>
        /// Gives the shared material itself, while Unity's material makes a per-renderer copy on
        /// first use.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        /// <summary>
        /// Does nothing here, while Unity applies the clip to the object.
        /// </summary>
        public void SampleAnimation(GameObject go, float time) { }
    }

    public class AudioSource : Behaviour
    {
        float startedAt = -1;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public float time => startedAt < 0 ? 0 : Time.realtimeSinceStartup - startedAt;
        public bool isPlaying => startedAt >= 0 && clip != null && (loop || time < clip.length);
        public void Play()
        {
            if (clip == null) return;
            startedAt = Time.realtimeSinceStartup;
            Engine.PlayedSounds.Add(clip.name);
        }
        public void Stop() => startedAt = -1;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        // A sphere has a radius; a box has half extents (axis-aligned, rotation ignored).
        internal virtual float Radius => 0;
        internal virtual Vector3 Extents => Vector3.zero;
        /// <summary>
        /// Uses the transform position only, so SphereCollider.center is ignored, unlike Unity.
        /// </summary>
        internal Vector3 Center => transform.position;

        internal bool Overlaps(Collider o)
        {
            Vector3 d = o.Center - Center, e = Extents + o.Extents;
            float r = Radius + o.Radius;
            // The box part is grown by the other's box; what is left is compared with the radii.
            var gap = new Vector3(Mathf.Max(0, Mathf.Abs(d.x) - e.x), Mathf.Max(0, Mathf.Abs(d.y) - e.y), Mathf.Max(0, Mathf.Abs(d.z) - e.z));
            return r > 0 ? gap.sqrMagnitude < r * r : gap == Vector3.zero && (Mathf.Abs(d.x) < e.x && Mathf.Abs(d.y) <= e.y && Mathf.Abs(d.z) < e.z);
        }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        // Each frame a collider with a Rigidbody that starts to overlap another active collider
        // sends OnTriggerEnter to both objects, once per contact.
        internal static void StepTriggers(HashSet<(Collider, Collider)> contacts)
        {
            var all = Engine.SceneObjects(false).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.transform.root == b.transform.root && a.attachedRigidbody == b.attachedRigidbody) continue;
                    if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    if (!a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (contacts.Contains((a, b))) continue;
                    Send(a, b);
                    Send(b, a);
                }
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Send(Collider to, Collider other)
        {
            if (to.destroyed || other.destroyed || !to.gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy) return;
            foreach (var mb in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (mb.callbacks?.trigger != null && mb.isActiveAndEnabled) Engine.Run(() => mb.callbacks.trigger(other));
        }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        /// <summary>
        /// Scale uses the larger of x and z only, while Unity takes the largest of all three axes.
        /// </summary>
        internal override float Radius => radius * Mathf.Max(transform.lossyScale.x, transform.lossyScale.z);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 Extents => Vector3.Scale(size, transform.lossyScale) / 2;
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
        public float length;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>
    /// The plain animator: parameters, and states that the host registers under the trigger that
    /// enters them, each with a length and StateMachineBehaviours. Each time it becomes active it
    /// starts over from its default state, if it has one.
    /// </summary>
    public class Animator : Behaviour
    {
        sealed class State
        {
            public string name;
            public float length;
            public bool exitAtEnd;
            public StateMachineBehaviour[] behaviours;
        }

        static readonly List<Animator> all = new List<Animator>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        Dictionary<string, State> states = new Dictionary<string, State>(); // shared by clones, like a controller
        State current;
        float elapsed;

        public Animator() { all.Add(this); }
        public AnimatorUpdateMode updateMode { get; set; }
        public float speed { get; set; } = 1;

        /// <summary>Registers a state entered by the trigger; with exitAtEnd it is left once its length has run.</summary>
        public void AddState(string trigger, float length, bool exitAtEnd, params StateMachineBehaviour[] behaviours) =>
            states[trigger] = new State { name = trigger, length = length, exitAtEnd = exitAtEnd, behaviours = behaviours };

        public string CurrentState => current?.name;
        public string DefaultState { get; set; }

        public void SetTrigger(string name)
        {
            if (states.TryGetValue(name, out var s) && isActiveAndEnabled) Enter(s);
            else parameters[name] = true;
        }
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0;
        public void Play(string stateName) { if (states.TryGetValue(stateName, out var s)) Enter(s); }

        AnimatorStateInfo Info => new AnimatorStateInfo
        {
            normalizedTime = current.length > 0 ? elapsed / current.length : 1,
            length = current.length
        };

        void Enter(State s)
        {
            Exit();
            current = s;
            elapsed = 0;
            foreach (var b in s.behaviours) { var info = Info; Engine.Run(() => b.OnStateEnter(this, info, 0)); }
        }

        void Exit()
        {
            var s = current;
            if (s == null) return;
            var info = Info;
            current = null;
            foreach (var b in s.behaviours) Engine.Run(() => b.OnStateExit(this, info, 0));
        }

        internal void Restart()
        {
            current = null;
            if (DefaultState != null && states.TryGetValue(DefaultState, out var s)) Enter(s);
        }

        internal static void StepAll()
        {
            all.RemoveAll(a => a.destroyed);
            foreach (var a in all.ToArray())
            {
                if (a.current == null || !a.isActiveAndEnabled) continue;
                a.elapsed += (a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * a.speed;
                var s = a.current;
                var info = a.Info;
                foreach (var b in s.behaviours) Engine.Run(() => b.OnStateUpdate(a, info, 0));
                if (a.current == s && s.exitAtEnd && info.normalizedTime >= 1) a.Exit();
            }
        }
    }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { fontSize = other.fontSize; }
        public int fontSize { get; set; }
    }

    public class GUISkin
    {
        public GUIStyle box { get; } = new GUIStyle();
        public GUIStyle button { get; } = new GUIStyle();
        public GUIStyle label { get; } = new GUIStyle();
    }

    /// <summary>IMGUI: labels are recorded for the host's screen; a button is pressed by the host.</summary>
    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static bool Button(Rect position, string text)
        {
            Engine.GUILabels.Add("[" + text.Replace("\n", " ") + "]");
            return Engine.pressedGUI != null && Engine.pressedGUI == text.Replace("\n", " ");
        }
        public static void Label(Rect position, string text) => Engine.GUILabels.Add(text);
        public static void Label(Rect position, string text, GUIStyle style) => Engine.GUILabels.Add(text);
        /// <summary>
        /// Draws nothing in this stub.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// With no camera the point is offset by half the screen, while Unity returns it unchanged
        /// for an overlay canvas.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
            cam == null ? (Vector2)worldPoint + new Vector2(Screen.width / 2f, Screen.height / 2f) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Ignores the camera and the rectangle's rotation and scale and always returns true,
            // unlike Unity, which projects onto the rectangle's plane.
            Vector2 world = screenPoint - new Vector2(Screen.width / 2f, Screen.height / 2f);
            localPoint = world - (Vector2)rect.position;
            return true;
        }
    }

    public enum RuntimeInitializeLoadType { AfterSceneLoad = 0, BeforeSceneLoad = 1 }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() { loadType = RuntimeInitializeLoadType.AfterSceneLoad; }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
        public RuntimeInitializeLoadType loadType { get; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } public int order { get; set; } }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName, int order = 0) { } }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class DisallowMultipleComponent : Attribute { }
    public sealed class SelectionBaseAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads the scene at the start of the next frame, as the engine's async load would.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.LoadSceneLater(sceneName, op);
            return op;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        /// <summary>
        /// Only listeners added in code are called, while Unity also keeps listeners set in the
        /// inspector as persistent calls.
        /// </summary>
        [SerializeField] UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void RemoveListener(UnityAction call) => calls -= call;
        public void RemoveAllListeners() => calls = null;
        public void Invoke() => calls?.Invoke();
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [SerializeField] UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) => calls += call;
        public void RemoveListener(UnityAction<T0> call) => calls -= call;
        public void RemoveAllListeners() => calls = null;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}
