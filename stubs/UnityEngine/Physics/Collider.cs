// Stand-in for the Unity engine (UnityEngine): colliders (box, sphere, capsule, mesh as a box) and physic materials.
using System;

namespace UnityEngine
{
    // Of two colliders' combine modes the one later in Average, Minimum, Multiply, Maximum is used.
    public enum PhysicMaterialCombine
    {
        Average = 0,
        Multiply = 1,
        Minimum = 2,
        Maximum = 3
    }

    // A collider without one acts as with a new one: 0.6 dynamic and static friction, combined by their average.
    public class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f;
        public float staticFriction = 0.6f;
        public float bounciness;
        public PhysicMaterialCombine frictionCombine;
    }

    public abstract class Collider : Component
    {
        private bool m_Enabled = true;
        private PhysicMaterial m_SharedMaterial;
        private bool m_OwnMaterial;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger { get; set; }

        public float contactOffset { get; set; } = 0.01f;

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        public PhysicMaterial sharedMaterial
        {
            get { return m_SharedMaterial; }
            set
            {
                m_SharedMaterial = value;
                m_OwnMaterial = false;
            }
        }

        // Reading material gives this collider its own copy, as the engine does.
        public PhysicMaterial material
        {
            get
            {
                if (!m_OwnMaterial)
                {
                    PhysicMaterial copy = new PhysicMaterial();
                    if (m_SharedMaterial != null)
                    {
                        copy.name = m_SharedMaterial.name + " (Instance)";
                        copy.dynamicFriction = m_SharedMaterial.dynamicFriction;
                        copy.staticFriction = m_SharedMaterial.staticFriction;
                        copy.frictionCombine = m_SharedMaterial.frictionCombine;
                        copy.bounciness = m_SharedMaterial.bounciness;
                    }
                    m_SharedMaterial = copy;
                    m_OwnMaterial = true;
                }
                return m_SharedMaterial;
            }
            set
            {
                m_SharedMaterial = value;
                m_OwnMaterial = true;
            }
        }

        public Bounds bounds
        {
            get
            {
                PhysicsShape s = GetShape();
                Vector3 min, max;
                s.GetAabb(out min, out max);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        public Vector3 ClosestPoint(Vector3 position)
        {
            return GetShape().ClosestPoint(position);
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            PhysicsShape s = GetShape();
            Vector3 dir = ray.direction.normalized;
            float t;
            Vector3 n;
            if (!PhysicsGeometry.Cast(ref s, ray.origin, dir, 0f, maxDistance, out t, out n))
            {
                return false;
            }
            hitInfo = new RaycastHit(this, ray.origin + dir * t, n, t);
            return true;
        }

        internal abstract PhysicsShape GetShape();

        // Shape axes and half sizes of a local box (center, size) under this transform.
        internal PhysicsShape BoxShape(Vector3 center, Vector3 size)
        {
            Transform t = transform;
            Quaternion r = t.rotation;
            Vector3 s = PhysicsGeometry.LossyScale(t);
            PhysicsShape shape = new PhysicsShape();
            shape.isBox = true;
            shape.center = t.TransformPoint(center);
            shape.ax = PhysicsGeometry.Rotate(r, Vector3.right);
            shape.ay = PhysicsGeometry.Rotate(r, Vector3.up);
            shape.az = PhysicsGeometry.Rotate(r, Vector3.forward);
            shape.half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            return shape;
        }

        internal PhysicsShape CapsuleShape(Vector3 center, float radius, float height, int direction)
        {
            Transform t = transform;
            Vector3 s = PhysicsGeometry.LossyScale(t);
            float sx = Math.Abs(s.x), sy = Math.Abs(s.y), sz = Math.Abs(s.z);
            float axisScale = direction == 0 ? sx : (direction == 1 ? sy : sz);
            float radiusScale = direction == 0 ? Math.Max(sy, sz) : (direction == 1 ? Math.Max(sx, sz) : Math.Max(sx, sy));
            PhysicsShape shape = new PhysicsShape();
            shape.radius = Math.Abs(radius) * radiusScale;
            shape.center = t.TransformPoint(center);
            Vector3 axis = PhysicsGeometry.Rotate(t.rotation, direction == 0 ? Vector3.right : (direction == 1 ? Vector3.up : Vector3.forward));
            float halfSegment = Math.Max(0f, height * axisScale * 0.5f - shape.radius);
            shape.p0 = shape.center - axis * halfSegment;
            shape.p1 = shape.center + axis * halfSegment;
            return shape;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override PhysicsShape GetShape()
        {
            return BoxShape(center, size);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override PhysicsShape GetShape()
        {
            Vector3 s = PhysicsGeometry.LossyScale(transform);
            PhysicsShape shape = new PhysicsShape();
            shape.center = transform.TransformPoint(center);
            shape.p0 = shape.center;
            shape.p1 = shape.center;
            shape.radius = Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return shape;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override PhysicsShape GetShape()
        {
            return CapsuleShape(center, radius, height, direction);
        }
    }

    // A mesh collider is handled as the box of its mesh bounds (a unit box when it has no mesh).
    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
        public Mesh sharedMesh { get; set; }

        internal override PhysicsShape GetShape()
        {
            if (sharedMesh != null)
            {
                Bounds b = sharedMesh.bounds;
                return BoxShape(b.center, b.size);
            }
            return BoxShape(Vector3.zero, Vector3.one);
        }
    }
}
