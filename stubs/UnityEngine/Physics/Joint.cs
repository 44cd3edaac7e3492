// Stand-in for the Unity engine (UnityEngine): joints; they hold their settings, and a joint with its
// linear motion locked keeps its anchor on the connected body (a positional projection). With its rotation
// locked too the bodies share their velocity; else the anchor is a pivot both bodies turn about, within the
// joint's angular limits.
using System;

namespace UnityEngine
{
    public enum ConfigurableJointMotion
    {
        Locked = 0,
        Limited = 1,
        Free = 2
    }

    public enum JointProjectionMode
    {
        None = 0,
        PositionAndRotation = 1,
        PositionOnly = 2
    }

    public struct SoftJointLimit
    {
        public float limit { get; set; }
    }

    public struct SoftJointLimitSpring
    {
        public float spring { get; set; }
        public float damper { get; set; }
    }

    public class Joint : Component
    {
        private Rigidbody m_ConnectedBody;
        private Vector3 m_Anchor;
        private Vector3 m_ConnectedAnchor;
        private Quaternion m_RestRotation = Quaternion.identity;

        public float breakForce { get; set; } = float.PositiveInfinity;
        public float breakTorque { get; set; } = float.PositiveInfinity;
        public bool enableCollision { get; set; }

        public Rigidbody connectedBody
        {
            get { return m_ConnectedBody; }
            set
            {
                m_ConnectedBody = value;
                AutoConfigure();
            }
        }

        public Vector3 anchor
        {
            get { return m_Anchor; }
            set
            {
                m_Anchor = value;
                AutoConfigure();
            }
        }

        internal virtual bool LinearLocked
        {
            get { return false; }
        }

        internal virtual bool AngularLocked
        {
            get { return true; }
        }

        // Rotation relative to the connected body (or the world) when the joint was set up.
        internal Quaternion RestRotation
        {
            get { return m_RestRotation; }
        }

        // Degrees the rotation may leave its rest rotation by, when the joint limits it.
        internal virtual bool AngularLimit(out float limit)
        {
            limit = 0f;
            return false;
        }

        internal Vector3 WorldAnchor
        {
            get { return transform.TransformPoint(m_Anchor); }
        }

        internal Vector3 WorldConnectedAnchor
        {
            get { return m_ConnectedBody != null ? m_ConnectedBody.transform.TransformPoint(m_ConnectedAnchor) : m_ConnectedAnchor; }
        }

        // The connected anchor (connected body's local space, or world space) follows the anchor's current place.
        private void AutoConfigure()
        {
            if (gameObject != null)
            {
                Vector3 world = WorldAnchor;
                m_ConnectedAnchor = m_ConnectedBody != null ? m_ConnectedBody.transform.InverseTransformPoint(world) : world;
                m_RestRotation = m_ConnectedBody != null ? PhysicsGeometry.Multiply(PhysicsGeometry.Conjugate(m_ConnectedBody.transform.rotation), transform.rotation) : transform.rotation;
            }
        }
    }

    public class ConfigurableJoint : Joint
    {
        public ConfigurableJointMotion xMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion yMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion zMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularXMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularYMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularZMotion { get; set; } = ConfigurableJointMotion.Free;
        public SoftJointLimit lowAngularXLimit { get; set; }
        public SoftJointLimit highAngularXLimit { get; set; }
        public SoftJointLimit angularYLimit { get; set; }
        public SoftJointLimit angularZLimit { get; set; }
        public SoftJointLimitSpring linearLimitSpring { get; set; }
        public SoftJointLimitSpring angularXLimitSpring { get; set; }
        public SoftJointLimitSpring angularYZLimitSpring { get; set; }
        public JointProjectionMode projectionMode { get; set; }

        internal override bool LinearLocked
        {
            get { return xMotion == ConfigurableJointMotion.Locked && yMotion == ConfigurableJointMotion.Locked && zMotion == ConfigurableJointMotion.Locked; }
        }

        // Limited motion on every axis: the largest of the limits, as one cone (free on any axis: no limit).
        internal override bool AngularLimit(out float limit)
        {
            limit = Math.Max(Math.Max(Math.Abs(lowAngularXLimit.limit), Math.Abs(highAngularXLimit.limit)), Math.Max(Math.Abs(angularYLimit.limit), Math.Abs(angularZLimit.limit)));
            return angularXMotion != ConfigurableJointMotion.Free && angularYMotion != ConfigurableJointMotion.Free && angularZMotion != ConfigurableJointMotion.Free;
        }

        internal override bool AngularLocked
        {
            get { return angularXMotion == ConfigurableJointMotion.Locked && angularYMotion == ConfigurableJointMotion.Locked && angularZMotion == ConfigurableJointMotion.Locked; }
        }
    }
}
