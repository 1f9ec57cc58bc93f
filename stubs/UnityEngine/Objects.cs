// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject and the Transform hierarchy, with Instantiate cloning a whole
// hierarchy and the activation rules that drive Awake, OnEnable and OnDisable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        static int nextId;
        readonly int id = ++nextId;

        public virtual string name { get; set; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => id;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Clone.Instantiate(original, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone.Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone.Instantiate(original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            var o = (T)Clone.Instantiate(original, parent, false, position, rotation);
            return o;
        }

        /// <summary>
        /// The delay t is ignored and Engine.Destroy is called at once; Unity destroys the object
        /// only after t seconds have passed.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.SceneObjects(false).SelectMany(g => typeof(GameObject) == typeof(T) ? new Object[] { g } : (IEnumerable<Object>)g.AllComponents())
                .OfType<T>().Where(o => !(o is Behaviour b) || b.enabled).ToArray();
    }

    /// <summary>
    /// Only the flags listed here exist in this stub; Unity also defines DontSaveInEditor,
    /// NotEditable, DontSaveInBuild and DontUnloadUnusedAsset, whose combinations give the same
    /// DontSave and HideAndDontSave values.
    /// </summary>
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, asset, keep;
        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            bool rect = types.Contains(typeof(RectTransform));
            transform = rect ? new RectTransform() : new Transform();
            transform.Attach(this);
            Engine.objects.Add(this);
            foreach (var t in types)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(bool rect, string name)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.Attach(this);
            active = false;
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public SceneManagement.Scene scene => new SceneManagement.Scene { name = keep ? "DontDestroyOnLoad" : Engine.SceneName };

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform))
                {
                    var old = transform;
                    var rt = new RectTransform();
                    rt.Attach(this);
                    rt.CopyFrom(old);
                    transform = rt;
                }
                return transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy && c is MonoBehaviour mb) Engine.Activate(mb);
            return c;
        }

        public Component GetComponent(Type type)
        {
            if (type.IsInstanceOfType(transform)) return transform;
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => AllComponents().OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            foreach (var g in transform.Hierarchy())
                if (includeInactive || g.activeInHierarchy) result.AddRange(g.AllComponents().OfType<T>());
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy || asset)
                {
                    var c = t.gameObject.GetComponent<T>();
                    if (c != null) return c;
                }
            return default;
        }
        internal IEnumerable<Component> AllComponents() => new Component[] { transform }.Concat(components.Where(c => !c.destroyed));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject?.name; set { if (gameObject != null) gameObject.name = value; } }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => gameObject.GetComponentsInChildren(includeInactive, result);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && gameObject != null && gameObject.activeInHierarchy) Engine.EnabledChanged(mb);
            }
        }
        public bool isActiveAndEnabled => isEnabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableCalled;
        internal Engine.Callbacks callbacks;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            Engine.coroutines.Add(c);
            c.Step(Engine.Phase.Update, true);
            return c;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in coroutines.ToArray()) if (c.Runs(routine)) c.Stop();
        }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = New(type);
            so.name = "";
            Engine.CallOptional(so, "Awake");
            Engine.CallOptional(so, "OnEnable");
            return so;
        }

        // Like the engine, a type without a parameterless constructor is made without running its own.
        internal static ScriptableObject New(Type type)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            if (type.GetConstructor(flags, null, Type.EmptyTypes, null) != null) return (ScriptableObject)Activator.CreateInstance(type, true);
            var so = (ScriptableObject)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            typeof(ScriptableObject).GetConstructor(flags, null, Type.EmptyTypes, null).Invoke(so, null);
            return so;
        }
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal void Attach(GameObject go) => gameObject = go;
        internal virtual void CopyFrom(Transform t)
        {
            localPosition = t.localPosition;
            localRotation = t.localRotation;
            localScale = t.localScale;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// The children are copied before enumeration in this stub, so reparenting during a foreach
        /// does not skip or repeat children; Unity walks the live child list by index.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                Quaternion pr = p == null ? Quaternion.identity : p.rotation;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localRotation = Quaternion.Inverse(pr) * rot;
                localPosition = p == null ? pos : Div(Quaternion.Inverse(pr) * (pos - p.position), ps);
                localScale = Div(scale, ps);
            }
            if (was != gameObject.activeInHierarchy) Engine.ActivationChanged(gameObject, !was);
        }

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : Div(Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position), parentTransform.lossyScale);
        }
        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        /// <summary>
        /// A transform without a parent always reports 0 in this stub, unlike Unity, which returns
        /// its position among the root objects of its scene.
        /// </summary>
        public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
        /// <summary>
        /// A transform without a parent keeps its place in this stub because of the early return,
        /// unlike Unity, which reorders the scene's root objects.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null) return;
            var list = parentTransform.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return gameObject;
            foreach (var c in children.ToArray())
                foreach (var g in c.Hierarchy()) yield return g;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        // The anchors stay together in this stand-in, so the anchored position is the local one.
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
        public void SetSizeWithCurrentAnchors(RectTransform.Axis axis, float size) =>
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        public enum Axis { Horizontal, Vertical }
        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            if (t is RectTransform r) { sizeDelta = r.sizeDelta; pivot = r.pivot; anchorMin = r.anchorMin; anchorMax = r.anchorMax; }
        }
    }

    // Clones objects the way Instantiate does: the whole hierarchy of a GameObject, its components'
    // serialized fields copied, and references that point inside the original remapped to the clone.
    static class Clone
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? pos = null, Quaternion? rot = null)
        {
            if (original is ScriptableObject so)
            {
                var copy = ScriptableObject.New(so.GetType());
                var m = new Dictionary<Object, Object>();
                CopyFields(so, copy, m);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            Transform t = root.transform;
            if (pos.HasValue)
            {
                t.SetParent(parent, false);
                t.position = pos.Value;
                t.rotation = rot.Value;
            }
            else if (parent != null)
            {
                if (worldPositionStays)
                {
                    t.localPosition = srcGo.transform.position;
                    t.localRotation = srcGo.transform.rotation;
                    t.localScale = srcGo.transform.lossyScale;
                }
                t.SetParent(parent, worldPositionStays);
            }
            root.active = srcGo.active;
            if (root.activeInHierarchy) Engine.ActivationChanged(root, true);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.transform is RectTransform, src.name) { tag = src.tag, layer = src.layer };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyFrom(src.transform);
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children)
            {
                var cg = CloneTree(child.gameObject, map);
                cg.active = child.gameObject.active;
                cg.transform.SetParent(go.transform, false);
            }
            go.active = src.active;
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engine = typeof(Object).Assembly;

        // Scripts copy their serialized fields; the stand-ins' own components copy all their state.
        internal static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (t.Assembly == engine ? !fi.IsInitOnly : JsonUtility.IsSerialized(fi)) list.Add(fi);
            return fieldCache[type] = list.ToArray();
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                // A null field stays null in the clone; for a field of a plain [Serializable]
                // class, Unity's serializer gives the clone a new default instance instead.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var n) ? n : o;
                case string _: return v;
                case Delegate d:
                    Delegate result = null;
                    foreach (var part in d.GetInvocationList())
                        result = Delegate.Combine(result, part.Target is Object t && map.TryGetValue(t, out var nt)
                            ? Delegate.CreateDelegate(part.GetType(), nt, part.Method) : part);
                    return result;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(CopyValue(e, map));
                    return nl;
            }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || !(type.IsSerializable || type.Assembly == engine) || type.IsGenericType) return v;
            var copy = type.IsValueType ? v : Activator.CreateInstance(type, true);
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(copy, CopyValue(f.GetValue(v), map));
            return copy;
        }
    }
}
