// Stand-in for Unity's Object, GameObject and Component: the scene graph, Unity's null for destroyed
// objects, Instantiate that clones a hierarchy and points its inner references at the copy, and
// the serializer's defaults for new components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// The short type name is used, giving "Cube (GameObject)", where Unity writes the full
        /// name, as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, position, rotation);
        }

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj)
        {
            if (obj)
                World.s_PendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            // A child marks its root here, so its whole hierarchy is kept across loads. Unity
            // keeps only root objects, and components on them, and only warns for a child.
            if (go != null)
                go.transform.root.gameObject.m_DontDestroy = true;
        }

        /// <summary>Every live, enabled T in the scene.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in World.LiveObjects())
                foreach (var c in go.GetComponents<T>())
                    if (!(c is Behaviour b) || b.enabled)
                        list.Add(c);
            return list.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in World.LiveObjects())
            {
                var c = go.GetComponent(typeof(T));
                if (c != null && (!(c is Behaviour b) || b.enabled))
                    return (T)(Object)c;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal bool m_DontDestroy;
        Transform m_Transform;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            World.s_Roots.Add(this);
            World.s_Version++;
            foreach (var t in components)
                AddComponent(t);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf)
                        return false;
                return true;
            }
        }

        /// <summary>Active, in the scene and not a prefab: the objects that get messages.</summary>
        internal bool IsLive
        {
            get { return !m_Destroyed && activeInHierarchy && !transform.root.gameObject.m_IsAsset; }
        }

        /// <summary>
        /// Stand-in only: turns this hierarchy into a prefab, an asset outside the scene that gets no
        /// messages and is only cloned by Instantiate.
        /// </summary>
        public GameObject AsPrefab()
        {
            m_IsAsset = true;
            World.s_Roots.Remove(this);
            World.s_Version++;
            return this;
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            var before = World.CollectLive(this);
            m_ActiveSelf = value;
            World.ApplyLiveChange(this, before);
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in rc.Types)
                    if (req != null && GetComponent(req) == null)
                        AddComponent(req);

            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(m_Transform))
                    return m_Transform;
                var rect = (Transform)Activator.CreateInstance(type);
                rect.m_GameObject = this;
                rect.TakeOver(m_Transform);
                m_Components[0] = rect;
                m_Transform = rect;
                World.s_Version++;
                return rect;
            }

            var c = (Component)Activator.CreateInstance(type);
            c.m_GameObject = this;
            Serializer.FillDefaults(c);
            m_Components.Add(c);
            World.s_Version++;
            if (IsLive && c is MonoBehaviour mb)
                World.Activate(mb);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_Components)
                if (c is T t && !c.m_Destroyed)
                    list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy)
                    continue;
                var c = t.m_GameObject.GetComponent(typeof(T));
                if (c != null)
                    return (T)(object)c;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(this, list, includeInactive);
            return list.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            list.AddRange(go.GetComponents<T>());
            foreach (var child in go.m_Transform.m_Children)
                CollectInChildren(child.m_GameObject, list, includeInactive);
        }

        /// <summary>Stand-in only: the live object of that name, for a host that delivers input by name.</summary>
        public static GameObject Find(string name)
        {
            // The whole name is compared. Unity's GameObject.Find reads a slash in the name as a
            // path through the hierarchy.
            foreach (var go in World.LiveObjects())
                if (go.name == name)
                    return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public string tag { get { return m_GameObject.tag; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    /// <summary>What Unity's serializer does to a new component and to a copy.</summary>
    static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] result;
            if (s_Fields.TryGetValue(type, out result))
                return result;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        list.Add(f);
                }
            }
            result = list.ToArray();
            s_Fields[type] = result;
            return result;
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;
        }

        /// <summary>Null arrays, lists, strings and serializable classes get an empty or new value.</summary>
        internal static void FillDefaults(object obj)
        {
            foreach (var f in SerializedFields(obj.GetType()))
            {
                if (f.GetValue(obj) != null)
                    continue;
                var t = f.FieldType;
                if (t == typeof(string))
                    f.SetValue(obj, "");
                else if (t.IsArray)
                    f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(obj, Activator.CreateInstance(t));
                else if (IsSerializableClass(t))
                {
                    var value = Activator.CreateInstance(t);
                    FillDefaults(value);
                    f.SetValue(obj, value);
                }
            }
        }
    }

    static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var go = original as GameObject;
            var comp = original as Component;
            if (go == null && comp == null)
                return (Object)CloneAsset(original);
            var sourceRoot = go ?? comp.gameObject;

            var map = new Dictionary<Object, Object>();
            var copy = CopyHierarchy(sourceRoot, null, map);
            copy.name = sourceRoot.name + "(Clone)";
            World.s_Roots.Add(copy);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, map);
            if (position.HasValue)
                copy.transform.position = position.Value;
            if (rotation.HasValue)
                copy.transform.rotation = rotation.Value;
            World.ApplyLiveChange(copy, new HashSet<GameObject>());
            return go != null ? (Object)copy : map[comp];
        }

        static object CloneAsset(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType());
            CopyFields(original, copy, new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            World.s_Roots.Remove(copy);
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;
            if (!(source.transform.GetType() == typeof(Transform)))
                copy.AddComponent(source.transform.GetType());
            var t = copy.transform;
            t.m_LocalPosition = source.transform.m_LocalPosition;
            t.m_LocalRotation = source.transform.m_LocalRotation;
            t.m_LocalScale = source.transform.m_LocalScale;
            // Of a RectTransform's layout, only anchoredPosition is carried to the copy. Unity's
            // Instantiate copies all of it, including anchors, size and pivot.
            if (t is RectTransform rt)
                rt.anchoredPosition = ((RectTransform)source.transform).anchoredPosition;
            map[source.transform] = t;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            for (int i = 1; i < source.m_Components.Count; i++)
            {
                var sc = source.m_Components[i];
                var cc = (Component)Activator.CreateInstance(sc.GetType());
                cc.m_GameObject = copy;
                copy.m_Components.Add(cc);
                World.s_Version++;
                map[sc] = cc;
            }
            foreach (var child in source.transform.m_Children)
                CopyHierarchy(child.m_GameObject, t, map);
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (var f in Serializer.SerializedFields(source.GetType()))
                f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map));
        }

        internal static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null)
                return null;
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string)
                return value;
            if (t.IsArray)
            {
                var src = (Array)value;
                var dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                    dst.SetValue(CopyValue(src.GetValue(i), t.GetElementType(), map), i);
                return dst;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)value;
                var dst = (IList)Activator.CreateInstance(t);
                foreach (var item in src)
                    dst.Add(CopyValue(item, t.GetGenericArguments()[0], map));
                return dst;
            }
            if (t.IsValueType)
            {
                object boxed = value;
                foreach (var f in Serializer.SerializedFields(t))
                    f.SetValue(boxed, CopyValue(f.GetValue(boxed), f.FieldType, map));
                return boxed;
            }
            if (Serializer.IsSerializableClass(t))
            {
                var copy = Activator.CreateInstance(t);
                CopyFields(value, copy, map);
                return copy;
            }
            // A value of any other class, such as a Dictionary or a class without [Serializable],
            // becomes null in the copy. Unity does not serialize such a field, so the clone keeps
            // what its constructor set.
            return null;
        }
    }
}
