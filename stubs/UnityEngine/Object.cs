// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour and MonoBehaviour.
// Objects live in one scene; a prefab is a GameObject outside it (an asset), which Instantiate clones into the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    public class Object
    {
        string name_;
        internal bool destroyed;

        public virtual string name { get => name_; set => name_ = value; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, null, worldPositionStays);
        /// <summary>
        /// The rotation argument is ignored in this stub, while Unity gives the clone that
        /// rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, position, true);
        public static Object Instantiate(Object original) => Clone(original, null, null, false);

        static Object Clone(Object original, Transform parent, Vector3? position, bool worldPositionStays)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType());
                Copy(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(sourceGo, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c) Copy(c, (Component)pair.Value, map);
            clone.name = sourceGo.name + "(Clone)";
            Vector3 world = sourceGo.transform.position;
            clone.transform.SetParent(parent, false);
            if (position.HasValue) clone.transform.position = position.Value;
            else if (worldPositionStays) clone.transform.position = world;
            else clone.transform.localPosition = sourceGo.transform.localPosition;
            Engine.Awaken(clone);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform);
            go.activeSelf_ = source.activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var comp in source.components.ToList())
            {
                if (comp is Transform) continue;
                map[comp] = go.AddComponentInternal(comp.GetType(), false);
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        /// <summary>Copies what Unity serializes: public and [SerializeField] fields of plain, Object, list and array types.</summary>
        static void Copy(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object value = f.GetValue(from);
                    if (TryCopyValue(f.FieldType, value, map, out object copy)) f.SetValue(to, copy);
                }
            }
        }

        static bool TryCopyValue(Type type, object value, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (value == null) return typeof(Object).IsAssignableFrom(type) || type == typeof(string);
            if (type.IsValueType || type == typeof(string)) return true;
            if (value is Object o) { copy = map.TryGetValue(o, out Object mapped) ? mapped : o; return true; }
            if (type.IsArray)
            {
                var source = (Array)value;
                var array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    if (!TryCopyValue(type.GetElementType(), source.GetValue(i), map, out object item)) return false;
                    array.SetValue(item, i);
                }
                copy = array;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    if (!TryCopyValue(type.GetGenericArguments()[0], item, map, out object itemCopy)) return false;
                    list.Add(itemCopy);
                }
                copy = list;
                return true;
            }
            // A field of any other reference type, such as a [Serializable] class, is not copied
            // here and keeps the clone's own initial value. Unity serializes and copies such
            // classes.
            return false;
        }

        /// <summary>
        /// Destruction happens at once in this stub. Unity destroys the object after the current
        /// Update loop, so until then it still compares as not null.
        /// </summary>
        public static void Destroy(Object obj) { DestroyImmediate(obj); }
        /// <summary>
        /// The delay t is ignored and the object goes at once, where Unity waits t seconds.
        /// </summary>
        public static void Destroy(Object obj, float t) { DestroyImmediate(obj); }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyImmediate(child.gameObject);
                foreach (var comp in go.components.ToList()) Engine.Remove(comp);
                go.transform.SetParent(null, false);
                go.destroyed = true;
                Engine.Roots.Remove(go.transform);
            }
            else if (obj is Component comp && !(comp is Transform))
            {
                Engine.Remove(comp);
                comp.gameObject.components.Remove(comp);
            }
            obj.destroyed = true;
        }

        /// <summary>
        /// Empty in this stub, while Unity moves the object to a scene that is kept when other
        /// scenes load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool isAsset;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
        /// is set.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var type in components) AddComponent(type);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            var tra = rect ? new RectTransform() : new Transform();
            tra.gameObject_ = this;
            components.Add(tra);
            Engine.Roots.Add(tra);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelf_;
        public bool activeInHierarchy => activeSelf_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => !transform.root.gameObject.isAsset && !destroyed;

        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            bool before = activeInHierarchy;
            activeSelf_ = value;
            if (!before && activeInHierarchy) Engine.Awaken(this);
            if (before && !activeInHierarchy) Engine.Disable(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => AddComponentInternal(type, true);

        internal Component AddComponentInternal(Type type, bool awaken)
        {
            if (typeof(RectTransform) == type && !(transform is RectTransform))
            {
                var rect = new RectTransform();
                rect.Take(transform);
                components[0] = rect;
                return rect;
            }
            var comp = (Component)Activator.CreateInstance(type);
            comp.gameObject_ = this;
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(require.type) == null) AddComponentInternal(require.type, awaken);
            components.Add(comp);
            Engine.Add(comp);
            if (awaken && inScene && activeInHierarchy) Engine.Awaken(comp);
            return comp;
        }

        public T GetComponent<T>() => transform.GetComponent<T>();
        public Component GetComponent(Type type) => transform.GetComponent(type);
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        /// <summary>
        /// The name is compared whole, so a name with '/' is not read as a hierarchy path as it is
        /// in Unity.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var root in Engine.Roots.ToList())
                foreach (var t in root.GetComponentsInChildren<Transform>())
                    if (t.name == name && t.gameObject.inScene) return t.gameObject;
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class Component : Object
    {
        internal GameObject gameObject_;
        public GameObject gameObject => gameObject_;
        public Transform transform => gameObject_.transform;
        public override string name { get => gameObject_.name; set => gameObject_.name = value; }
        public string tag { get => gameObject_.tag; set => gameObject_.tag = value; }

        public T GetComponent<T>()
        {
            foreach (var c in gameObject_.components) if (c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in gameObject_.components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() => gameObject_.components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform tra, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !tra.gameObject.activeInHierarchy) return;
            foreach (var c in tra.gameObject.components) if (c is T t) list.Add(t);
            foreach (Transform child in tra.children) Collect(child, includeInactive, list);
        }
        /// <summary>
        /// Inactive parents are searched too in this stub, while Unity's GetComponentInParent by
        /// default returns only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool enabled_ = true;
        public bool enabled
        {
            get => enabled_;
            set
            {
                // Setting enabled to false sends no OnDisable in this stub, while Unity sends it
                // when an active script is disabled.
                if (enabled_ == value) return;
                enabled_ = value;
                if (value && gameObject != null && gameObject.inScene && gameObject.activeInHierarchy) Engine.Awaken(this);
            }
        }
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.done = true; coroutines.Remove(routine); } }
        public void StopAllCoroutines() { foreach (var co in coroutines) co.done = true; coroutines.Clear(); }
        public static void print(object message) { Debug.Log(message); }
    }
}
