// Stand-in for the Unity engine (UnityEngine): Object base, Instantiate (hierarchy clone), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
        DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
    }

    public class Object
    {
        private static int s_nextId;
        private int m_instanceId = --s_nextId;
        internal string m_name = "";
        internal bool m_destroyed;
        internal bool m_destroyQueued;

        public HideFlags hideFlags { get; set; }

        public string name
        {
            get
            {
                Component c = this as Component;
                return c != null && (object)c.m_gameObject != null ? c.m_gameObject.m_name : m_name;
            }
            set
            {
                Component c = this as Component;
                if (c != null && (object)c.m_gameObject != null)
                {
                    c.m_gameObject.m_name = value;
                }
                else
                {
                    m_name = value;
                }
            }
        }

        public int GetInstanceID()
        {
            return m_instanceId;
        }

        public override int GetHashCode()
        {
            return m_instanceId;
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object))
            {
                return false;
            }
            return this == o;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        internal bool IsAlive
        {
            get { return !m_destroyed; }
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.m_destroyed;
            bool yNull = (object)y == null || y.m_destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return (object)exists != null && !exists.m_destroyed;
        }

        // ---------------------------------------------------------------- destroy

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if ((object)obj == null || obj.m_destroyed)
            {
                return;
            }
            EngineLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if ((object)obj != null && !obj.m_destroyed)
            {
                obj.DestroyNow();
            }
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        internal virtual void DestroyNow()
        {
            if (this is ScriptableObject so)
            {
                EngineLoop.CallMessage(so, "OnDisable");
                EngineLoop.CallMessage(so, "OnDestroy");
            }
            m_destroyed = true;
            EngineLoop.s_objects.Remove(this);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if ((object)go != null)
            {
                go.transform.root.gameObject.m_dontDestroy = true;
            }
        }

        // ---------------------------------------------------------------- find

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EnumerateLive(type))
            {
                return o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in EnumerateLive(typeof(T)))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> list = new List<Object>();
            foreach (Object o in EnumerateLive(type))
            {
                list.Add(o);
            }
            return list.ToArray();
        }

        private static IEnumerable<Object> EnumerateLive(Type type)
        {
            bool wantGo = type.IsAssignableFrom(typeof(GameObject));
            bool wantComp = typeof(Component).IsAssignableFrom(type) || type == typeof(Object);
            if (wantGo || wantComp)
            {
                List<GameObject> all = EngineLoop.s_gameObjects;
                for (int i = 0, n = all.Count; i < n && i < all.Count; i++)
                {
                    GameObject go = all[i];
                    if (go.m_destroyed || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    if (wantGo)
                    {
                        yield return go;
                    }
                    if (wantComp)
                    {
                        for (int k = 0; k < go.m_components.Count; k++)
                        {
                            Component c = go.m_components[k];
                            if (!c.m_destroyed && type.IsInstanceOfType(c))
                            {
                                yield return c;
                            }
                        }
                    }
                }
            }
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                foreach (Object o in new List<Object>(EngineLoop.s_objects))
                {
                    if (!o.m_destroyed && type.IsInstanceOfType(o))
                    {
                        yield return o;
                    }
                }
            }
        }

        // ---------------------------------------------------------------- instantiate

        public static Object Instantiate(Object original)
        {
            return CloneInternal(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return CloneInternal(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return CloneInternal(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return CloneInternal(original, null, false, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return CloneInternal(original, parent, false, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)CloneInternal(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)CloneInternal(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)CloneInternal(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)CloneInternal(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)CloneInternal(original, parent, false, position, rotation);
        }

        private static Object CloneInternal(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.m_destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = original as GameObject ?? (original as Component)?.m_gameObject;
            if ((object)srcGo == null)
            {
                Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                Dictionary<object, object> plainMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                plainMap[original] = copy;
                CopyFields(original, copy, plainMap, typeof(Object));
                copy.m_instanceId = --s_nextId;
                copy.m_name = original.m_name + "(Clone)";
                copy.m_destroyed = false;
                copy.m_destroyQueued = false;
                if (copy is ScriptableObject so)
                {
                    EngineLoop.s_objects.Add(so);
                    EngineLoop.CallMessage(so, "Awake");
                    EngineLoop.CallMessage(so, "OnEnable");
                }
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject rootClone = CreateShells(srcGo, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component src && !(pair.Key is Transform && pair.Key.GetType() == typeof(Transform)))
                {
                    CopyFields(src, pair.Value, map, src is MonoBehaviour ? typeof(MonoBehaviour) : src is Behaviour ? typeof(Behaviour) : src is Transform ? typeof(Transform) : typeof(Component));
                }
            }
            rootClone.m_name = srcGo.m_name + "(Clone)";
            Transform t = rootClone.transform;
            if ((object)parent != null)
            {
                t.SetParentNoActivation(parent, worldStays);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            if (rootClone.activeInHierarchy)
            {
                rootClone.OnBecameActive();
            }
            return (Object)map[original];
        }

        private static GameObject CreateShells(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.m_name, src.transform is RectTransform ? typeof(RectTransform) : null, true);
            go.m_activeSelf = src.m_activeSelf;
            go.m_layer = src.m_layer;
            go.m_tag = src.m_tag;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            foreach (Component c in src.m_components)
            {
                if (c.m_destroyed)
                {
                    continue;
                }
                Component copy;
                if (c is Transform)
                {
                    copy = go.transform;
                    Transform ct = (Transform)c;
                    go.transform.m_localPosition = ct.m_localPosition;
                    go.transform.m_localRotation = ct.m_localRotation;
                    go.transform.m_localScale = ct.m_localScale;
                }
                else
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.m_gameObject = go;
                    go.m_components.Add(copy);
                    if (c is Behaviour b)
                    {
                        ((Behaviour)copy).m_enabled = b.m_enabled;
                    }
                }
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_children)
            {
                if (!child.m_destroyed)
                {
                    GameObject childCopy = CreateShells(child.m_gameObject, map);
                    childCopy.transform.m_parent = go.transform;
                    go.transform.m_children.Add(childCopy.transform);
                }
            }
            return go;
        }

        private static readonly Dictionary<Type, FieldInfo[]> s_fieldCache = new Dictionary<Type, FieldInfo[]>();

        private static FieldInfo[] CopyableFields(Type type, Type stop)
        {
            lock (s_fieldCache)
            {
                if (!s_fieldCache.TryGetValue(type, out FieldInfo[] fields))
                {
                    List<FieldInfo> list = new List<FieldInfo>();
                    for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                    {
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                            {
                                list.Add(f);
                            }
                        }
                    }
                    fields = list.ToArray();
                    s_fieldCache[type] = fields;
                }
                return fields;
            }
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map, Type stop)
        {
            foreach (FieldInfo f in CopyableFields(src.GetType(), stop))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is string || value is Delegate)
            {
                return value;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsPointer)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            if (depth > 10)
            {
                return value;
            }
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                if (arr.Rank != 1)
                {
                    Array.Copy(arr, copy, arr.Length);
                    return copy;
                }
                for (int i = 0; i < arr.Length; i++)
                {
                    copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map, depth + 1));
                }
                return list;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary dict = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in (IDictionary)value)
                {
                    dict[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
                }
                return dict;
            }
            if (value is Events.UnityEventBase)
            {
                return Activator.CreateInstance(type, true);
            }
            bool byValue = type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace == "UnityEngine";
            if (!byValue || type.IsGenericType)
            {
                return value;
            }
            if (map.TryGetValue(value, out object done))
            {
                return done;
            }
            object clone = RuntimeHelpers.GetUninitializedObject(type);
            if (!type.IsValueType)
            {
                map[value] = clone;
            }
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(clone, CopyValue(f.GetValue(value), map, depth + 1));
                }
            }
            return clone;
        }
    }
}
