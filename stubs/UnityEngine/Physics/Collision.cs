// Stand-in for the Unity engine (UnityEngine): collision reports, contact points and raycast hits.
using System;

namespace UnityEngine
{
    public struct ContactPoint
    {
        private Vector3 m_Point, m_Normal;
        private Collider m_ThisCollider, m_OtherCollider;
        private float m_Separation;

        internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider, float separation)
        {
            m_Point = point;
            m_Normal = normal;
            m_ThisCollider = thisCollider;
            m_OtherCollider = otherCollider;
            m_Separation = separation;
        }

        public Vector3 point { get { return m_Point; } }
        public Vector3 normal { get { return m_Normal; } }
        public Collider thisCollider { get { return m_ThisCollider; } }
        public Collider otherCollider { get { return m_OtherCollider; } }
        public float separation { get { return m_Separation; } }
    }

    // Seen from one side of a contact: collider, rigidbody and gameObject are the other side's.
    public class Collision
    {
        private Collider m_Collider;
        private Rigidbody m_Rigidbody;
        private ContactPoint[] m_Contacts;
        private Vector3 m_RelativeVelocity, m_Impulse;

        internal Collision(Collider other, Rigidbody otherBody, ContactPoint[] contacts, Vector3 relativeVelocity, Vector3 impulse)
        {
            m_Collider = other;
            m_Rigidbody = otherBody;
            m_Contacts = contacts;
            m_RelativeVelocity = relativeVelocity;
            m_Impulse = impulse;
        }

        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Rigidbody; } }
        public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
        public Transform transform { get { return m_Rigidbody != null ? m_Rigidbody.transform : (m_Collider != null ? m_Collider.transform : null); } }
        public ContactPoint[] contacts { get { return m_Contacts; } }
        public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
        public Vector3 impulse { get { return m_Impulse; } }

        [Obsolete("Use Collision.impulse")]
        public Vector3 impactForceSum { get { return m_Impulse; } }

        [Obsolete("Use Collision.gameObject or Collision.rigidbody")]
        public Component other { get { return m_Rigidbody != null ? (Component)m_Rigidbody : m_Collider; } }
    }

    public struct RaycastHit
    {
        private Collider m_Collider;
        private Vector3 m_Point, m_Normal;
        private float m_Distance;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            m_Collider = collider;
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
        }

        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }

        public Transform transform
        {
            get
            {
                Rigidbody body = rigidbody;
                return body != null ? body.transform : (m_Collider != null ? m_Collider.transform : null);
            }
        }
    }
}
