// Stand-in for the Unity engine (UnityEngine): rigid bodies, integrated by Physics.Simulate.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64
    }

    public class Rigidbody : Component
    {
        private const float SleepEnergy = 0.005f;
        private const int SleepSteps = 15;

        private float m_Mass = 1f;
        private Vector3 m_Velocity;
        private Vector3 m_AngularVelocity;
        private bool m_IsKinematic;
        private Vector3 m_CenterOfMass;
        private bool m_CustomCenterOfMass;
        private Vector3 m_InertiaTensor;
        private bool m_CustomInertiaTensor;
        private Vector3 m_Accel, m_DeltaV, m_AngAccel, m_AngDeltaV;
        private bool m_HasMoveTarget;
        private Vector3 m_MoveTarget;
        private int m_StillSteps;
        private bool m_Sleeping;
        // The collider's center of mass and inertia, taken once a physics step (the joint solver asks for them
        // many times a step, and a collider keeps its shape within one).
        private int m_MassStep = -1;
        private Vector3 m_StepCenter, m_StepInertia;

        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public float maxDepenetrationVelocity { get; set; } = float.MaxValue;

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = Math.Max(value, 1e-7f); }
        }

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set
            {
                m_Velocity = value;
                WakeUp();
            }
        }

        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
            set
            {
                m_AngularVelocity = value;
                WakeUp();
            }
        }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set
            {
                m_IsKinematic = value;
                WakeUp();
            }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set
            {
                transform.position = value;
                WakeUp();
            }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set
            {
                transform.rotation = value;
                WakeUp();
            }
        }

        public Vector3 centerOfMass
        {
            get { return m_CustomCenterOfMass ? m_CenterOfMass : StepMass(true); }
            set
            {
                m_CenterOfMass = value;
                m_CustomCenterOfMass = true;
            }
        }

        public Vector3 worldCenterOfMass
        {
            get { return transform.position + PhysicsGeometry.Rotate(transform.rotation, centerOfMass); }
        }

        public Vector3 inertiaTensor
        {
            get { return m_CustomInertiaTensor ? m_InertiaTensor : StepMass(false); }
            set
            {
                m_InertiaTensor = value;
                m_CustomInertiaTensor = true;
            }
        }

        public void ResetCenterOfMass()
        {
            m_CustomCenterOfMass = false;
        }

        public bool IsSleeping()
        {
            return m_Sleeping;
        }

        public void Sleep()
        {
            m_Sleeping = true;
            m_Velocity = Vector3.zero;
            m_AngularVelocity = Vector3.zero;
        }

        public void WakeUp()
        {
            m_Sleeping = false;
            m_StillSteps = 0;
        }

        public void MovePosition(Vector3 position)
        {
            m_MoveTarget = position;
            m_HasMoveTarget = true;
            WakeUp();
        }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: m_Accel += force / m_Mass; break;
                case ForceMode.Acceleration: m_Accel += force; break;
                case ForceMode.Impulse: m_DeltaV += force / m_Mass; break;
                default: m_DeltaV += force; break;
            }
            WakeUp();
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode)
        {
            AddForce(PhysicsGeometry.Rotate(transform.rotation, force), mode);
        }

        public void AddTorque(Vector3 torque)
        {
            AddTorque(torque, ForceMode.Force);
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: m_AngAccel += ApplyInverseInertia(torque); break;
                case ForceMode.Acceleration: m_AngAccel += torque; break;
                case ForceMode.Impulse: m_AngDeltaV += ApplyInverseInertia(torque); break;
                default: m_AngDeltaV += torque; break;
            }
            WakeUp();
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        // Pushes away from the explosion (lifted by upwardsModifier), falling off linearly to the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 com = worldCenterOfMass;
            float distance = Vector3.Distance(com, explosionPosition);
            if (explosionRadius > 0f && distance > explosionRadius)
            {
                return;
            }
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 dir = com - (explosionPosition - Vector3.up * upwardsModifier);
            dir = dir.sqrMagnitude > 1e-12f ? dir.normalized : Vector3.up;
            AddForce(dir * (explosionForce * falloff), mode);
        }

        internal bool IsDynamic
        {
            get { return !m_IsKinematic; }
        }

        internal bool Sleeping
        {
            get { return m_Sleeping; }
        }

        internal float InverseMass
        {
            get { return m_IsKinematic ? 0f : 1f / m_Mass; }
        }

        // World inverse inertia applied to a torque (principal axes follow the body's rotation).
        internal Vector3 ApplyInverseInertia(Vector3 torque)
        {
            Quaternion r = transform.rotation;
            Vector3 l = PhysicsGeometry.Rotate(PhysicsGeometry.Conjugate(r), torque);
            Vector3 i = inertiaTensor;
            l = new Vector3(i.x > 1e-9f ? l.x / i.x : 0f, i.y > 1e-9f ? l.y / i.y : 0f, i.z > 1e-9f ? l.z / i.z : 0f);
            return PhysicsGeometry.Rotate(r, l);
        }

        // One integration step: returns the new world pose (the caller writes it to the transform).
        internal bool Integrate(float dt, Vector3 gravity, out Vector3 newPosition, out Quaternion newRotation)
        {
            Transform t = transform;
            newPosition = t.position;
            newRotation = t.rotation;
            if (m_HasMoveTarget)
            {
                if (m_IsKinematic)
                {
                    m_Velocity = (m_MoveTarget - newPosition) / dt;
                }
                newPosition = m_MoveTarget;
                m_HasMoveTarget = false;
                if (m_IsKinematic)
                {
                    return true;
                }
            }
            if (m_IsKinematic || m_Sleeping)
            {
                if (m_IsKinematic)
                {
                    m_Velocity = Vector3.zero;
                }
                ClearForces();
                return false;
            }
            Vector3 v = m_Velocity + (m_Accel + (useGravity ? gravity : Vector3.zero)) * dt + m_DeltaV;
            Vector3 w = m_AngularVelocity + m_AngAccel * dt + m_AngDeltaV;
            ClearForces();
            v *= 1f / (1f + drag * dt);
            w *= 1f / (1f + angularDrag * dt);
            if (w.magnitude > maxAngularVelocity)
            {
                w = w.normalized * maxAngularVelocity;
            }
            RigidbodyConstraints c = constraints;
            v = new Vector3((c & RigidbodyConstraints.FreezePositionX) != 0 ? 0f : v.x, (c & RigidbodyConstraints.FreezePositionY) != 0 ? 0f : v.y, (c & RigidbodyConstraints.FreezePositionZ) != 0 ? 0f : v.z);
            w = new Vector3((c & RigidbodyConstraints.FreezeRotationX) != 0 ? 0f : w.x, (c & RigidbodyConstraints.FreezeRotationY) != 0 ? 0f : w.y, (c & RigidbodyConstraints.FreezeRotationZ) != 0 ? 0f : w.z);
            m_Velocity = v;
            m_AngularVelocity = w;
            // Rotate about the center of mass, then place the origin back relative to it.
            Vector3 local = centerOfMass;
            Vector3 com = newPosition + PhysicsGeometry.Rotate(newRotation, local) + v * dt;
            newRotation = PhysicsGeometry.Integrate(newRotation, w, dt);
            newPosition = com - PhysicsGeometry.Rotate(newRotation, local);
            return true;
        }

        internal void UpdateSleep()
        {
            if (m_IsKinematic || m_Sleeping)
            {
                return;
            }
            float energy = 0.5f * (m_Velocity.sqrMagnitude + m_AngularVelocity.sqrMagnitude);
            m_StillSteps = energy < SleepEnergy ? m_StillSteps + 1 : 0;
            if (m_StillSteps >= SleepSteps)
            {
                Sleep();
            }
        }

        internal void SetVelocityInternal(Vector3 v)
        {
            m_Velocity = v;
        }

        internal void SetAngularVelocityInternal(Vector3 w)
        {
            m_AngularVelocity = w;
        }

        private void ClearForces()
        {
            m_Accel = m_DeltaV = m_AngAccel = m_AngDeltaV = Vector3.zero;
        }

        private Vector3 StepMass(bool center)
        {
            if (m_MassStep != Physics.StepCount)
            {
                m_StepCenter = ComputeCenterOfMass();
                m_StepInertia = ComputeInertiaTensor();
                m_MassStep = Physics.StepCount;
            }
            return center ? m_StepCenter : m_StepInertia;
        }

        private Vector3 ComputeCenterOfMass()
        {
            Collider c = GetComponent<Collider>();
            if (c == null)
            {
                return Vector3.zero;
            }
            Transform t = transform;
            Vector3 center = c.GetShape().center;
            return PhysicsGeometry.Rotate(PhysicsGeometry.Conjugate(t.rotation), center - t.position);
        }

        // Solid box or sphere inertia of the body's own collider (a unit cube without one).
        private Vector3 ComputeInertiaTensor()
        {
            Collider c = GetComponent<Collider>();
            float m = m_Mass;
            if (c == null)
            {
                return Vector3.one * (m / 6f);
            }
            PhysicsShape s = c.GetShape();
            if (!s.isBox && (s.p1 - s.p0).sqrMagnitude < 1e-12f)
            {
                return Vector3.one * (0.4f * m * s.radius * s.radius);
            }
            Vector3 size;
            if (s.isBox)
            {
                size = s.half * 2f;
            }
            else
            {
                // Capsule: box of its extent in the collider's own axes.
                Vector3 axis = PhysicsGeometry.Rotate(PhysicsGeometry.Conjugate(transform.rotation), s.p1 - s.p0);
                float d = s.radius * 2f;
                size = new Vector3(Math.Abs(axis.x) + d, Math.Abs(axis.y) + d, Math.Abs(axis.z) + d);
            }
            return new Vector3(size.y * size.y + size.z * size.z, size.x * size.x + size.z * size.z, size.x * size.x + size.y * size.y) * (m / 12f);
        }
    }
}
