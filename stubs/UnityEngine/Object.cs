// Stand-in of the Unity engine: the object model (Object, GameObject, Component, Behaviour), cloning and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public partial class Object
    {
        static int nextId;
        readonly int id = --nextId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => id;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) Host.QueueDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj)) obj.DestroyNow();
        }

        internal virtual void DestroyNow() { destroyed = true; }

        /// <summary>Copy of a plain asset (material, clip...); GameObject and Component override it.</summary>
        internal virtual Object CloneObject()
        {
            var copy = (Object)MemberwiseClone();
            typeof(Object).GetField("id", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(copy, --nextId);
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var copy = (T)original.CloneObject();
            copy.name = original.name + "(Clone)";
            return copy;
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            T copy = Instantiate(original);
            GameObject go = copy is Component c ? c.gameObject : copy as GameObject;
            // The parent is set only after CloneObject has already activated the copy at the scene
            // root, whereas Unity parents the clone before its Awake runs.
            if (go != null) go.transform.SetParent(parent, worldPositionStays);
            return copy;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            GameObject go = copy is Component c ? c.gameObject : copy as GameObject;
            // Position and rotation are applied only after CloneObject has already sent activation
            // to the copy, so code run on activation still sees the original's pose; in Unity the
            // clone is placed before its Awake runs.
            if (go != null) { go.transform.position = position; go.transform.rotation = rotation; }
            return copy;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = Instantiate(original, parent, false);
            GameObject go = copy is Component c ? c.gameObject : copy as GameObject;
            if (go != null) { go.transform.position = position; go.transform.rotation = rotation; }
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.Objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => new Object[] { g }.Concat(g.components)).OfType<T>().Where(o => o).ToArray();
    }

    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var t = new Transform();
            t.go = this;
            this.components.Add(t);
            Host.Objects.Add(this);
            foreach (Type type in components) AddComponent(type);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when a tag is set that is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (active == value) return;
            ChangeHierarchy(this, () => active = value);
        }

        /// <summary>Runs a change and sends Awake/OnEnable/OnDisable to every object whose activeInHierarchy flipped.</summary>
        internal static void ChangeHierarchy(GameObject root, Action change)
        {
            var subtree = root.Subtree().ToList();
            var before = subtree.Select(g => g.activeInHierarchy).ToList();
            change();
            for (int i = 0; i < subtree.Count; i++)
            {
                bool now = subtree[i].activeInHierarchy;
                if (now == before[i]) continue;
                foreach (Component c in subtree[i].components.ToArray())
                    if (!c.destroyed) c.Activated(now);
            }
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (GameObject g in child.gameObject.Subtree()) yield return g;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null)
                    AddComponent(req.m_Type0 == typeof(Collider) ? typeof(BoxCollider) : req.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is MonoBehaviour) InitSerialized(c, 0);
            c.go = this;
            components.Add(c);
            if (activeInHierarchy) c.Activated(true);
            return c;
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        /// <summary>As the engine's serializer does: serialized strings, arrays, lists and plain serializable classes are never null.</summary>
        static void InitSerialized(object o, int depth)
        {
            for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (!Serialized(f) || f.GetValue(o) != null) continue;
                    if (ft == typeof(string)) f.SetValue(o, "");
                    else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
                    else if (depth < 7 && ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false)
                        && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    {
                        object v = Activator.CreateInstance(ft, true);
                        InitSerialized(v, depth + 1);
                        f.SetValue(o, v);
                    }
                }
        }

        static void CheckType(Type t)
        {
            if (!typeof(Component).IsAssignableFrom(t) && !t.IsInterface)
                throw new ArgumentException("GetComponent requires that the requested component '" + t.Name + "' derives from MonoBehaviour or Component or is an interface.");
        }

        IEnumerable<Component> Live(Type t) => components.Where(c => !c.destroyed && t.IsInstanceOfType(c));

        public Component GetComponent(Type type) { CheckType(type); return Live(type).FirstOrDefault(); }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() { CheckType(typeof(T)); return Live(typeof(T)).Cast<T>().ToArray(); }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            CheckType(typeof(T));
            return Subtree().Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.Live(typeof(T))).Cast<T>().ToArray();
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T GetComponentInParent<T>()
        {
            CheckType(typeof(T));
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy)
                {
                    Component c = t.gameObject.Live(typeof(T)).FirstOrDefault();
                    if (c != null) return (T)(object)c;
                }
            return default(T);
        }

        /// <summary>
        /// Only whole names are compared; Unity also accepts a path with '/' separators and follows
        /// it down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            Host.Objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        /// <summary>
        /// A tag that no active object carries gives null here, even when that tag is not defined;
        /// Unity throws for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Host.Objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (GameObject g in Subtree().Reverse().ToList())
            {
                bool wasActive = g.activeInHierarchy;
                foreach (Component c in g.components.ToArray())
                    c.Remove(wasActive);
                g.destroyed = true;
                Host.Objects.Remove(g);
            }
            transform.Attach(null);
        }

        internal override Object CloneObject()
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(this, map, null);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, (Component)pair.Value, map);
            // Activation as the engine does after the copy: Awake/OnEnable on the active parts.
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            foreach (GameObject g in copy.Subtree().ToList())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToArray()) c.Activated(true);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, Transform parent)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            g.active = false;
            g.transform.Attach(parent);
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components.Skip(1).Where(c => !c.destroyed))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = g;
                g.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.children)
                CloneTree(child.gameObject, map, g.transform);
            g.active = src.active;
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.DeclaringType != typeof(MonoBehaviour) && (Serialized(f) || (f.DeclaringType.Assembly == typeof(Object).Assembly && !f.IsNotSerialized)))
                        f.SetValue(dst, CloneValue(f.GetValue(src), map));
        }

        static object CloneValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when v.GetType().IsGenericType:
                    var l = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in list) l.Add(CloneValue(e, map));
                    return l;
            }
            Type type = v.GetType();
            // An instance of a class not marked Serializable is passed on as the same reference,
            // so clone and original share it; Unity does not serialize such a field, so in its
            // clone the field keeps its own initial value.
            if (type.IsPrimitive || type.IsEnum || !type.IsDefined(typeof(SerializableAttribute), false)) return v;
            object copy = Activator.CreateInstance(type, true);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(copy, CloneValue(f.GetValue(v), map));
            return copy;
        }
    }

    public partial class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        /// <summary>The object became active (true) or inactive (false) in the hierarchy.</summary>
        internal virtual void Activated(bool on) { }

        internal void Remove(bool wasActive)
        {
            if (destroyed) return;
            if (wasActive) Activated(false);
            OnRemoved();
            if (!(this is Transform)) go.components.Remove(this);
            destroyed = true;
        }
        internal virtual void OnRemoved() { }

        internal override void DestroyNow()
        {
            // This stub throws; Unity logs this message as an error and leaves the transform in
            // place.
            if (this is Transform) throw new InvalidOperationException("Destroying the transform component is not permitted.");
            Remove(go.activeInHierarchy);
        }

        internal override Object CloneObject()
        {
            var copy = (GameObject)go.CloneObject();
            return copy.components[go.components.IndexOf(this)];
        }
    }

    public partial class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (go.activeInHierarchy) EnabledChanged(value);
            }
        }
        public bool isActiveAndEnabled => isEnabled && go.activeInHierarchy;
        internal virtual void EnabledChanged(bool on) { }
    }

    public class ScriptableObject : Object { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    public class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute(float height) { this.height = height; } }
    public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; } }
    /// <summary>
    /// The menu name is discarded here; Unity's attribute keeps it and exposes it as a property.
    /// </summary>
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class DisallowMultipleComponent : Attribute { }
}
