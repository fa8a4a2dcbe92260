// Stand-in for the engine's object model (not the engine): Object, GameObject, Component, Behaviour, MonoBehaviour.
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
        string objName;
        public virtual string name { get => objName; set => objName = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t) { if (!Dead(obj)) Engine.destroys.Add((obj, Time.time + t)); }
        public static void DestroyImmediate(Object obj) { Engine.Kill(obj); Engine.Sweep(); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => GameObject.AllObjects
            .Where(g => !g.destroyed && g.activeInHierarchy && !g.IsPrefab)
            .SelectMany(g => g.comps.Cast<Object>().Prepend(g)).Where(type.IsInstanceOfType).ToArray();

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, position, rotation);

        static T Clone<T>(T original, Vector3? pos, Quaternion? rot) where T : Object
        {
            if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // Objects that are neither a GameObject nor a Component get a shallow MemberwiseClone
            // here, so their arrays and lists stay shared with the original. Unity instead copies
            // such objects through serialization.
            if (src == null) { Object copy = (Object)original.MemberwiseClone(); copy.name = original.name + "(Clone)"; return (T)copy; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject go;
            Engine.hold++;
            try
            {
                go = CloneTree(src, map);
                go.name = src.name + "(Clone)";
                go.transform.position = pos ?? src.transform.position;
                go.transform.rotation = rot ?? src.transform.rotation;
                foreach (var kv in map.ToArray())
                    if (kv.Key is Component a && !(a is Transform)) CopyFields(a, (Component)kv.Value, map);
            }
            finally { Engine.hold--; }
            Engine.Sync(go.SubtreeComponents());
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
            map[src] = go; map[src.transform] = go.transform;
            Transform s = src.transform, t = go.transform;
            t.lp = s.lp; t.lr = s.lr; t.ls = s.ls;
            foreach (Component c in src.comps)
                if (!(c is Transform)) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in s.kids) CloneTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        // Copies every instance field below Component (delegates aside); references into the cloned hierarchy are
        // pointed at the clones; arrays, lists and the project's [Serializable] objects are copied deep, as the engine does.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            // Private fields without [SerializeField] and fields marked [NonSerialized] are copied
            // too. Unity copies only serialized fields and leaves the others at what the
            // constructor set.
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(to, Copy(f.GetValue(from), map));
        }
        static bool Serial(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out object n) ? n : o;
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                map[v] = r;
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map), i);
                return r;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                var r = (IList)Activator.CreateInstance(v.GetType());
                map[v] = r;
                foreach (object e in l) r.Add(Copy(e, map));
                return r;
            }
            if (!Serial(v.GetType())) return v;
            object c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
            map[v] = c;
            CopyFields(v, c, map);
            return c;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class GameObject : Object
    {
        public static readonly List<GameObject> AllObjects = new List<GameObject>();
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, keep;
        bool prefab;
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when the tag set is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is accepted as a layer here, unlike Unity, which logs an error for values
        /// outside 0 to 31.
        /// </summary>
        public int layer;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            AllObjects.Add(this);
        }

        // Stand-in only: a prefab asset lives outside the scene: it gets no messages and is not found,
        // but Instantiate makes live scene objects of it.
        public bool isPrefab { get => prefab; set { prefab = value; Engine.Sync(SubtreeComponents()); } }
        internal bool IsPrefab => prefab || transform.parent != null && transform.parent.gameObject.IsPrefab;
        internal bool Live => !destroyed && activeInHierarchy && !IsPrefab;

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Sync(SubtreeComponents());
        }

        internal Component Attach(Component c) { c.go = this; comps.Add(c); Engine.all.Add(c); return c; }
        internal IEnumerable<GameObject> Subtree(bool includeInactive = true)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform k in transform.kids.ToArray())
                foreach (GameObject g in k.gameObject.Subtree(includeInactive)) yield return g;
        }
        internal List<Component> SubtreeComponents() => Subtree().SelectMany(g => g.comps).ToList();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            Engine.Sync(new List<Component> { c });
            return c;
        }
        public T GetComponent<T>() { foreach (Component c in comps) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Subtree(includeInactive).SelectMany(g => g.comps.OfType<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T c) return c;
            return default;
        }

        /// <summary>
        /// The whole name is compared, so a name with '/' only matches an object literally named
        /// that way. Unity's Find treats '/' as a separator in a hierarchy path.
        /// </summary>
        public static GameObject Find(string name) => AllObjects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy && !g.IsPrefab);

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Invoke(methodName, value == null ? Array.Empty<object>() : new[] { value }) && options == SendMessageOptions.RequireReceiver)
                Engine.Error("SendMessage " + methodName + " has no receiver!", this);
        }
        // Stand-in only: calls the method of that name (any access) on every MonoBehaviour of this object;
        // true when one had it. Physics delivers OnTrigger*/OnCollision* this way.
        public bool Invoke(string method, params object[] args)
        {
            bool any = false;
            foreach (Component c in comps.ToArray())
                if (c is MonoBehaviour && !c.destroyed && Engine.Method(c.GetType(), method, args.Length) is MethodInfo m) { any = true; Engine.Call(c, m, args); }
            return any;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, on, started;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
        internal virtual bool Enabled => true;
    }

    public class Behaviour : Component
    {
        bool en = true;
        public bool enabled
        {
            get => en;
            set { if (en == value) return; en = value; if (go != null) Engine.Sync(new List<Component> { this }); }
        }
        internal override bool Enabled => en;
        public bool isActiveAndEnabled => en && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
        public Coroutine StartCoroutine(string methodName) => Engine.Start(this, Engine.Method(GetType(), methodName, 0)?.Invoke(this, null) as IEnumerator);
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
        public static void print(object message) => Debug.Log(message);
    }
}
