// Stand-in for the Unity engine (UnityEngine): objects, components, the transform hierarchy and
// Instantiate/Destroy. A plain stand-in that lets the game's scripts run outside Unity; the frame
// loop and the messages are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public sealed class ExecuteInEditMode : Attribute { }

    public class Object
    {
        private string _name = "";
        public virtual string name { get { return _name; } set { _name = value; } }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null);
        }

        /// <summary>Clones the object's GameObject with its children and components; references and
        /// listeners inside the copy point at the copy.</summary>
        public static Object Instantiate(Object original, Transform parent)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            var map = new Dictionary<object, object>();
            GameObject copy = Cloner.CloneTree(source, parent, map);
            Cloner.CopyFields(map);
            if (copy.activeInHierarchy) Engine.Activated(copy);
            return (Object)map[original];
        }

        /// <summary>
        /// Destruction happens at once in this stub, so the object compares equal to null right
        /// after the call; Unity waits until after the current Update loop before it destroys
        /// anything.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                // Nothing here stops a Transform from being removed from its GameObject, while
                // Unity refuses to destroy a Transform component.
                var c = (Component)obj;
                if (c is Behaviour && c.gameObject.activeInHierarchy && ((Behaviour)c).enabled) Engine.Send(c, "OnDisable");
                Engine.StopCoroutines(c);
                if (c.awoken) Engine.Send(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                return;
            }
            if (go.activeInHierarchy) Engine.Deactivated(go);
            var below = go.transform.AllBelow().ToList();
            foreach (Transform t in below)
                foreach (var c in t.gameObject.components.ToArray())
                    if (c.awoken) Engine.Send(c, "OnDestroy");
            go.transform.SetParent(null, false);
            Engine.roots.Remove(go);
            foreach (Transform t in below) t.gameObject.destroyed = true;
        }

        /// <summary>False once destroyed; a destroyed object then compares equal to null, as in Unity.</summary>
        internal virtual bool alive { get { return true; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || !a.alive, bNull = ReferenceEquals(b, null) || !b.alive;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool destroyed;
        internal int scene;
        public int layer;
        public readonly Transform transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            scene = Engine.loadingScene;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.roots.Add(this);
        }

        internal override bool alive { get { return !destroyed; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool was = activeInHierarchy;
            // As in Unity, the object reads inactive in its OnDisable, so hiding it again there does nothing.
            if (was) { active = false; Engine.Deactivated(this); return; }
            active = value;
            if (activeInHierarchy) Engine.Activated(this);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (Transform t in transform.AllBelow())
                if (includeInactive || t.gameObject.activeInHierarchy)
                    list.AddRange(t.gameObject.components.OfType<T>());
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.type) == null) AddComponent(req.type == typeof(Collider) ? typeof(BoxCollider) : req.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Cloner.FillSerialized(c, 0);
            components.Add(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        /// <summary>Finds an active object by name.</summary>
        public static GameObject Find(string name)
        {
            // Names are compared whole here, and a name containing '/' is not walked as a path
            // through the hierarchy, unlike Unity's Find.
            foreach (var root in Engine.roots.ToArray())
                foreach (Transform t in root.transform.AllBelow())
                    if (t.gameObject.name == name && t.gameObject.activeInHierarchy) return t.gameObject;
            return null;
        }

        /// <summary>Calls the method of that name on every script of this object; a method without
        /// a parameter also answers a message that carries one.</summary>
        public void SendMessage(string methodName, params object[] args)
        {
            foreach (var c in components.ToArray()) Engine.Send(c, methodName, args);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        internal override bool alive { get { return gameObject != null && !gameObject.destroyed && gameObject.components.Contains(this); } }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Collider collider { get { return gameObject.GetComponent<Collider>(); } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, params object[] args) { gameObject.SendMessage(methodName, args); }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (value == _enabled) return;
                _enabled = value;
                if (gameObject != null && gameObject.activeInHierarchy && awoken)
                    Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        /// <summary>
        /// This is a plain stored value in this stub: it is not combined with the parent's rotation
        /// and there is no localRotation, unlike Unity's world rotation.
        /// </summary>
        public Quaternion rotation;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        /// <summary>The parent's world position plus the local one.</summary>
        public Vector3 position
        {
            // Only the offsets are added here, so a parent's scale and rotation never move a
            // child; Unity applies both when it computes a world position.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            if (_parent != null) _parent.children.Remove(this); else Engine.roots.Remove(gameObject);
            _parent = newParent;
            if (_parent != null) _parent.children.Add(this); else if (!gameObject.destroyed) Engine.roots.Add(gameObject);
            if (worldPositionStays) position = world;
            bool now = gameObject.activeInHierarchy;
            if (was && !now) { Engine.Deactivated(gameObject); }
            else if (!was && now) Engine.Activated(gameObject);
        }

        /// <summary>Moves a copy under its parent without the messages, before it has woken.</summary>
        internal void SetParentQuiet(Transform newParent)
        {
            Engine.roots.Remove(gameObject);
            newParent.children.Add(this);
            _parent = newParent;
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        /// <summary>This transform and every one below it, parents first.</summary>
        internal IEnumerable<Transform> AllBelow()
        {
            yield return this;
            foreach (var c in children.ToArray())
                foreach (var t in c.AllBelow()) yield return t;
        }
    }

    /// <summary>Copies objects for Instantiate and gives fresh components the instances that loading
    /// a scene would give their serialized fields: events, serializable classes, empty arrays.</summary>
    internal static class Cloner
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static IEnumerable<FieldInfo> Fields(Type type, Type stop)
        {
            for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                    if (!f.IsInitOnly && !f.IsLiteral) yield return f;
        }

        static bool Serialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized
                && !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }

        static bool ByValue(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && !t.IsArray && t.IsSerializable && !t.Assembly.Equals(typeof(object).Assembly);
        }

        internal static void FillSerialized(object obj, int depth)
        {
            if (depth > 4) return;
            foreach (var f in Fields(obj.GetType(), typeof(Component)))
            {
                if (!Serialized(f) && depth == 0) continue;
                if (f.FieldType.IsArray && f.GetValue(obj) == null)
                    f.SetValue(obj, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                if (!ByValue(f.FieldType)) continue;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    if (f.FieldType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) continue;
                    v = Activator.CreateInstance(f.FieldType, true);
                    f.SetValue(obj, v);
                }
                FillSerialized(v, depth + 1);
            }
        }

        internal static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            int saved = Engine.loadingScene;
            Engine.loadingScene = parent != null ? parent.gameObject.scene : Engine.loadingScene;
            var go = new GameObject(src.name);
            Engine.loadingScene = saved;
            go.layer = src.layer;
            go.active = src.active;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            go.transform.rotation = src.transform.rotation;
            if (parent != null) go.transform.SetParentQuiet(parent);
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
                CloneTree(child.gameObject, go.transform, map).transform.localPosition = child.localPosition;
            return go;
        }

        internal static void CopyFields(Dictionary<object, object> map)
        {
            foreach (var pair in map.ToArray())
            {
                if (!(pair.Key is Component) || pair.Key is Transform) continue;
                foreach (var f in Fields(pair.Key.GetType(), typeof(Component)))
                {
                    if (f.DeclaringType == typeof(Behaviour)) { f.SetValue(pair.Value, f.GetValue(pair.Key)); continue; }
                    if (Serialized(f)) f.SetValue(pair.Value, Map(f.GetValue(pair.Key), map));
                }
            }
        }

        static object Map(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            object m;
            if (map.TryGetValue(v, out m)) return m;
            if (v is Object || v is string || v.GetType().IsValueType) return v;
            if (v is Array)
            {
                var a = (Array)v;
                var copy = Array.CreateInstance(v.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Map(a.GetValue(i), map), i);
                return copy;
            }
            if (v is Events.UnityEventBase) return ((Events.UnityEventBase)v).CloneFor(map);
            if (v is IList && v.GetType().IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in (IList)v) list.Add(Map(e, map));
                return list;
            }
            // A class without [Serializable] is shared with the original here, while Unity does
            // not serialize such a field, so Unity's copy keeps the value set by its initializer.
            if (!v.GetType().IsDefined(typeof(SerializableAttribute), false)) return v;
            object clone = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(v.GetType());
            map[v] = clone;
            foreach (var f in Fields(v.GetType(), null))
                f.SetValue(clone, Map(f.GetValue(v), map));
            return clone;
        }

        internal static Delegate Retarget(Delegate d, Dictionary<object, object> map)
        {
            object target;
            if (d.Target == null || !map.TryGetValue(d.Target, out target)) return d;
            return Delegate.CreateDelegate(d.GetType(), target, d.Method);
        }
    }
}
