// Host prefab kit: what the editor's serializer gives a component (no null lists, strings, events or
// serializable records), plus body-part and physics helpers for prefabs built in code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace Host
{
    public static class PrefabKit
    {
        // The editor's persistent listener: source's UnityEvent (the field eventField) calls target.method.
        public static EventLink Link(Component source, string eventField, Component target, string method)
        {
            EventLink link = source.gameObject.AddComponent<EventLink>();
            link.source = source;
            link.eventField = eventField;
            link.target = target;
            link.method = method;
            return link;
        }

        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // A persistent inactive holder for templates that outlive scene loads (database prefabs).
        private static GameObject s_assets;

        public static Transform Assets
        {
            get
            {
                if (s_assets == null)
                {
                    s_assets = new GameObject("AssetTemplates");
                    s_assets.SetActive(false);
                    Object.DontDestroyOnLoad(s_assets);
                }
                return s_assets.transform;
            }
        }

        public static int Layer(string name, int fallback)
        {
            int layer = LayerMask.NameToLayer(name);
            return layer < 0 ? fallback : layer;
        }

        public static LayerMask Mask(params int[] layers)
        {
            int mask = 0;
            foreach (int layer in layers)
            {
                mask |= 1 << layer;
            }
            LayerMask result = mask;
            return result;
        }

        // The world's layers (default, map, terrain): what ground checks, throws, markers and ceilings see.
        public static LayerMask WorldMask
        {
            get { return Mask(0, Layer("Map", 9), Layer("Terrain", 12)); }
        }

        // Every serialized field of every component under root that is still null gets the value
        // the engine's deserializer would give it; empty FMOD event fields get an event path.
        public static void Fill(GameObject root)
        {
            foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                FillObject(behaviour, 0);
            }
        }

        private static void FillObject(object target, int depth)
        {
            if (target == null || depth > 6)
            {
                return;
            }
            for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(Members))
                {
                    if (!IsSerialized(field))
                    {
                        continue;
                    }
                    object value = field.GetValue(target);
                    if (field.FieldType == typeof(string) && string.IsNullOrEmpty((string)value) && field.GetCustomAttribute<FMODUnity.EventRefAttribute>() != null)
                    {
                        // The editor picks a Studio event for every [EventRef] field: a plain name is enough here.
                        value = "event:/" + type.Name + "/" + field.Name;
                        field.SetValue(target, value);
                    }
                    if (value == null)
                    {
                        value = DefaultFor(field.FieldType);
                        if (value != null)
                        {
                            field.SetValue(target, value);
                        }
                    }
                    if (value != null && !(value is Object) && IsRecord(value.GetType()))
                    {
                        FillObject(value, depth + 1);
                    }
                    else if (value is Array array && array.GetType().GetElementType() != null && IsRecord(array.GetType().GetElementType()))
                    {
                        for (int i = 0; i < array.Length; i++)
                        {
                            object element = array.GetValue(i);
                            if (element == null)
                            {
                                element = Activator.CreateInstance(array.GetType().GetElementType(), true);
                                array.SetValue(element, i);
                            }
                            FillObject(element, depth + 1);
                        }
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsNotSerialized || field.Name.Contains("k__BackingField"))
            {
                return false;
            }
            return field.IsPublic || field.GetCustomAttribute<SerializeField>() != null;
        }

        private static bool IsRecord(Type type)
        {
            return type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(Object).IsAssignableFrom(type)
                && !typeof(Delegate).IsAssignableFrom(type) && !type.IsGenericType && type != typeof(string)
                && (type.Namespace == null || !type.Namespace.StartsWith("System", StringComparison.Ordinal))
                && type.GetConstructor(Type.EmptyTypes) != null;
        }

        private static object DefaultFor(Type type)
        {
            if (type == typeof(string))
            {
                return string.Empty;
            }
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (typeof(UnityEventBase).IsAssignableFrom(type) && !type.IsAbstract)
            {
                return Activator.CreateInstance(type, true);
            }
            if (type == typeof(AnimationCurve))
            {
                return new AnimationCurve();
            }
            if (type == typeof(Gradient))
            {
                return new Gradient();
            }
            if (IsRecord(type))
            {
                return Activator.CreateInstance(type, true);
            }
            return null;
        }

        public static GameObject Child(string name, Transform parent, Vector3 localPosition)
        {
            return SceneKit.Child(name, parent, localPosition);
        }

        public static T Add<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        public static Rigidbody Body(GameObject go, float mass, float drag, float angularDrag)
        {
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.mass = mass;
            body.drag = drag;
            body.angularDrag = angularDrag;
            return body;
        }

        public static BoxCollider Box(GameObject go, Vector3 size)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = size;
            return box;
        }

        public static SphereCollider Sphere(GameObject go, float radius)
        {
            SphereCollider sphere = go.AddComponent<SphereCollider>();
            sphere.radius = radius;
            return sphere;
        }

        public static CapsuleCollider Capsule(GameObject go, float radius, float height)
        {
            CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
            capsule.radius = radius;
            capsule.height = height;
            return capsule;
        }

        // A joint to the parent part: position locked, rotation limited, as a ragdoll's joints are.
        public static ConfigurableJoint Joint(GameObject go, Rigidbody connected, float limit)
        {
            ConfigurableJoint joint = go.AddComponent<ConfigurableJoint>();
            joint.connectedBody = connected;
            joint.xMotion = ConfigurableJointMotion.Locked;
            joint.yMotion = ConfigurableJointMotion.Locked;
            joint.zMotion = ConfigurableJointMotion.Locked;
            joint.angularXMotion = ConfigurableJointMotion.Limited;
            joint.angularYMotion = ConfigurableJointMotion.Limited;
            joint.angularZMotion = ConfigurableJointMotion.Limited;
            SoftJointLimit low = new SoftJointLimit();
            low.limit = -limit;
            SoftJointLimit high = new SoftJointLimit();
            high.limit = limit;
            joint.lowAngularXLimit = low;
            joint.highAngularXLimit = high;
            joint.angularYLimit = high;
            joint.angularZLimit = high;
            return joint;
        }

        public static MeshRenderer Mesh(GameObject go, string material)
        {
            go.AddComponent<MeshFilter>().sharedMesh = new UnityEngine.Mesh();
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = SceneKit.Material(material);
            return renderer;
        }

        public static RigidbodyMovment Move(Rigidbody rig, float force)
        {
            RigidbodyMovment move = new RigidbodyMovment();
            move.rig = rig;
            move.force = force;
            return move;
        }

        public static Sprite Icon(string name)
        {
            Sprite sprite = new Sprite();
            sprite.name = name;
            return sprite;
        }
    }
}
