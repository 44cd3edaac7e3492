// Stand-in for the Unity engine (UnityEngine): physics queries and the fixed-step simulation (Physics.Simulate).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        private const float WakeSpeed = 0.3f;
        private const int JointIterations = 4;

        private static Dictionary<PairKey, bool> s_Pairs = new Dictionary<PairKey, bool>();
        private static Dictionary<Rigidbody, List<Rigidbody>> s_ChildBodies;
        private static Dictionary<Rigidbody, List<Rigidbody>> s_Groups;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, 0f, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, 0f, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return CastAll(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, radius, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        // As the engine's: colliders the sphere already overlaps at the start come first (distance 0, point zero, normal
        // against the sweep), here those the sweep heads into (not a shape holding the start, see CastAll).
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 dir = ray.direction.normalized;
            List<RaycastHit> hits = new List<RaycastHit>();
            List<Collider> touching = new List<Collider>();
            foreach (Collider c in OverlapSphere(ray.origin, radius, layerMask, queryTriggerInteraction))
            {
                if (Vector3.Dot(c.GetShape().ClosestPoint(ray.origin) - ray.origin, dir) > 0f)
                {
                    touching.Add(c);
                    hits.Add(new RaycastHit(c, Vector3.zero, -dir, 0f));
                }
            }
            foreach (RaycastHit hit in CastAll(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction))
            {
                if (!touching.Contains(hit.collider))
                {
                    hits.Add(hit);
                }
            }
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider c in QueryColliders(layerMask, queryTriggerInteraction))
            {
                if ((c.GetShape().ClosestPoint(position) - position).sqrMagnitude <= radius * radius)
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        private static List<Collider> QueryColliders(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            List<Collider> result = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger))
                {
                    result.Add(c);
                }
            }
            return result;
        }

        private static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            RaycastHit[] hits = CastAll(origin, direction, radius, maxDistance, layerMask, q);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        // Hits sorted by distance; shapes that already contain the start are not reported.
        private static RaycastHit[] CastAll(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f)
            {
                return hits.ToArray();
            }
            Vector3 dir = direction.normalized;
            foreach (Collider c in QueryColliders(layerMask, q))
            {
                PhysicsShape s = c.GetShape();
                float t;
                Vector3 n;
                if (PhysicsGeometry.Cast(ref s, origin, dir, radius, maxDistance, out t, out n))
                {
                    hits.Add(new RaycastHit(c, origin + dir * t - n * radius, n, t));
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // Physics steps taken so far.
        internal static int StepCount { get; private set; }

        public static void Simulate(float step)
        {
            if (step <= 0f)
            {
                return;
            }
            StepCount++;
            Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
            s_ChildBodies = new Dictionary<Rigidbody, List<Rigidbody>>(ReferenceEqualityComparer.Instance);
            foreach (Rigidbody body in bodies)
            {
                if (!body.IsDynamic || body.transform.parent == null)
                {
                    continue;
                }
                Rigidbody owner = body.transform.parent.GetComponentInParent<Rigidbody>();
                if (owner != null)
                {
                    List<Rigidbody> list;
                    if (!s_ChildBodies.TryGetValue(owner, out list))
                    {
                        s_ChildBodies[owner] = list = new List<Rigidbody>();
                    }
                    list.Add(body);
                }
            }
            foreach (Rigidbody body in bodies)
            {
                Vector3 p;
                Quaternion r;
                if (body.Integrate(step, gravity, out p, out r))
                {
                    SetPose(body, p, r);
                }
            }
            HashSet<PairKey> jointed = SolveJoints(step, true);
            List<Action> messages = new List<Action>();
            GroupJointed();
            Contacts(jointed, messages);
            for (int round = 0; round < JointIterations; round++)
            {
                SolveJoints(step, false);
                SupportJointed(jointed);
            }
            foreach (Rigidbody body in bodies)
            {
                body.UpdateSleep();
            }
            foreach (Action send in messages)
            {
                send();
            }
        }

        // Moves a body without dragging the dynamic bodies nested under it (they simulate on their own).
        private static void SetPose(Rigidbody body, Vector3 position, Quaternion rotation)
        {
            List<Rigidbody> children;
            if (s_ChildBodies == null || !s_ChildBodies.TryGetValue(body, out children))
            {
                children = null;
            }
            Vector3[] keepPos = null;
            Quaternion[] keepRot = null;
            if (children != null)
            {
                keepPos = new Vector3[children.Count];
                keepRot = new Quaternion[children.Count];
                for (int i = 0; i < children.Count; i++)
                {
                    keepPos[i] = children[i].transform.position;
                    keepRot[i] = children[i].transform.rotation;
                }
            }
            body.transform.rotation = rotation;
            body.transform.position = position;
            if (children != null)
            {
                for (int i = 0; i < children.Count; i++)
                {
                    children[i].transform.rotation = keepRot[i];
                    children[i].transform.position = keepPos[i];
                }
            }
        }

        private static void Translate(Rigidbody body, Vector3 delta)
        {
            SetPose(body, body.transform.position + delta, body.transform.rotation);
        }

        // Jointed bodies pushed back out of static colliders after the joints moved them, so a chain
        // resting on the ground carries its weight (the contacts alone only stop its lowest part).
        private static void SupportJointed(HashSet<PairKey> jointed)
        {
            HashSet<object> chained = new HashSet<object>(ReferenceEqualityComparer.Instance);
            foreach (PairKey pair in jointed)
            {
                chained.Add(pair.a);
                chained.Add(pair.b);
            }
            List<Collider> statics = new List<Collider>(), moving = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || c.isTrigger || !c.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Rigidbody body = c.attachedRigidbody;
                if (body == null || !body.IsDynamic)
                {
                    statics.Add(c);
                }
                else if (chained.Contains(body))
                {
                    moving.Add(c);
                }
            }
            foreach (Collider m in moving)
            {
                foreach (Collider f in statics)
                {
                    PhysicsShape sm = m.GetShape(), sf = f.GetShape();
                    Vector3 n, point;
                    float separation;
                    if (!PhysicsGeometry.Contact(ref sm, ref sf, 0f, out n, out separation, out point) || separation >= 0f)
                    {
                        continue;
                    }
                    Rigidbody body = m.attachedRigidbody;
                    Translate(body, n * -separation);
                    float approach = Vector3.Dot(body.velocity, n);
                    if (approach < 0f)
                    {
                        body.SetVelocityInternal(body.velocity - n * approach);
                    }
                }
            }
        }

        private static HashSet<PairKey> SolveJoints(float step, bool checkBreak)
        {
            HashSet<PairKey> jointed = new HashSet<PairKey>();
            Joint[] joints = Object.FindObjectsOfType<Joint>();
            foreach (Joint joint in joints)
            {
                Rigidbody own = joint.GetComponent<Rigidbody>();
                if (own != null && joint.connectedBody != null && !joint.enableCollision)
                {
                    jointed.Add(new PairKey(own, joint.connectedBody));
                }
            }
            for (int iteration = 0; iteration < JointIterations; iteration++)
            {
                foreach (Joint joint in joints)
                {
                    Rigidbody a = joint.GetComponent<Rigidbody>();
                    Rigidbody b = joint.connectedBody;
                    if (a == null || !joint.LinearLocked)
                    {
                        continue;
                    }
                    float ia = a.InverseMass, ib = b != null ? b.InverseMass : 0f, sum = ia + ib;
                    if (sum <= 0f)
                    {
                        continue;
                    }
                    Vector3 error = joint.WorldConnectedAnchor - joint.WorldAnchor;
                    Vector3 va = a.velocity, vb = b != null ? b.velocity : Vector3.zero;
                    Vector3 dv = vb - va;
                    if (iteration == 0 && checkBreak)
                    {
                        float force = (dv + error / step).magnitude / sum / step;
                        if (force > joint.breakForce)
                        {
                            joint.gameObject.SendMessage("OnJointBreak", force, SendMessageOptions.DontRequireReceiver);
                            Object.Destroy(joint);
                            continue;
                        }
                    }
                    if (ia > 0f)
                    {
                        Translate(a, error * (ia / sum));
                    }
                    if (ib > 0f)
                    {
                        Translate(b, -error * (ib / sum));
                    }
                    if (joint.AngularLocked)
                    {
                        if (ia > 0f)
                        {
                            a.SetVelocityInternal(va + dv * (ia / sum));
                        }
                        if (ib > 0f)
                        {
                            b.SetVelocityInternal(vb - dv * (ib / sum));
                        }
                    }
                    else
                    {
                        PointImpulse(a, b, joint.WorldAnchor);
                        float limit;
                        if (joint.AngularLimit(out limit))
                        {
                            LimitTurn(a, b, joint.RestRotation, limit);
                        }
                    }
                }
            }
            return jointed;
        }

        // A joint whose rotation is not locked holds its anchor point only: the impulse that makes both bodies'
        // velocities at the anchor equal, with the turn it gives each body about its center of mass.
        private static void PointImpulse(Rigidbody a, Rigidbody b, Vector3 anchor)
        {
            Vector3 ra = anchor - a.worldCenterOfMass, rb = b != null ? anchor - b.worldCenterOfMass : Vector3.zero;
            Vector3 rel = PointVelocity(a, ra) - (b != null ? PointVelocity(b, rb) : Vector3.zero);
            Vector3 kx = PointResponse(a, ra, b, rb, Vector3.right), ky = PointResponse(a, ra, b, rb, Vector3.up), kz = PointResponse(a, ra, b, rb, Vector3.forward);
            // Solve k * p = -rel (columns kx, ky, kz) by Cramer's rule.
            float det = Vector3.Dot(kx, Vector3.Cross(ky, kz));
            if (Mathf.Abs(det) < 1e-12f)
            {
                return;
            }
            Vector3 r = -rel;
            Vector3 p = new Vector3(Vector3.Dot(r, Vector3.Cross(ky, kz)), Vector3.Dot(kx, Vector3.Cross(r, kz)), Vector3.Dot(kx, Vector3.Cross(ky, r))) / det;
            ApplyImpulse(a, ra, p);
            if (b != null)
            {
                ApplyImpulse(b, rb, -p);
            }
        }

        // Limited rotation: a may turn from its rest rotation relative to b by at most limit degrees; past it both
        // are turned back to the limit and their relative spin away from rest is stopped.
        private static void LimitTurn(Rigidbody a, Rigidbody b, Quaternion rest, float limit)
        {
            Quaternion qb = b != null ? b.transform.rotation : Quaternion.identity;
            Quaternion d = PhysicsGeometry.Multiply(a.transform.rotation, PhysicsGeometry.Conjugate(PhysicsGeometry.Multiply(qb, rest)));
            if (d.w < 0f)
            {
                d = new Quaternion(-d.x, -d.y, -d.z, -d.w);
            }
            float angle = 2f * Mathf.Acos(Mathf.Min(d.w, 1f)) * Mathf.Rad2Deg;
            Vector3 axis = new Vector3(d.x, d.y, d.z);
            if (angle <= limit || axis.sqrMagnitude < 1e-12f)
            {
                return;
            }
            axis = axis.normalized;
            float ka = a.IsDynamic ? Vector3.Dot(axis, a.ApplyInverseInertia(axis)) : 0f;
            float kb = b != null && b.IsDynamic ? Vector3.Dot(axis, b.ApplyInverseInertia(axis)) : 0f;
            if (ka + kb <= 0f)
            {
                return;
            }
            float excess = (angle - limit) * Mathf.Deg2Rad;
            Turn(a, axis, -excess * ka / (ka + kb));
            float spin = Vector3.Dot(a.angularVelocity - (b != null ? b.angularVelocity : Vector3.zero), axis);
            if (spin > 0f)
            {
                float l = spin / (ka + kb);
                if (ka > 0f)
                {
                    a.SetAngularVelocityInternal(a.angularVelocity - a.ApplyInverseInertia(axis * l));
                }
                if (kb > 0f)
                {
                    b.SetAngularVelocityInternal(b.angularVelocity + b.ApplyInverseInertia(axis * l));
                }
            }
            if (kb > 0f)
            {
                Turn(b, axis, excess * kb / (ka + kb));
            }
        }

        // Turns a body about its center of mass by angle radians about the world axis.
        private static void Turn(Rigidbody body, Vector3 axis, float angle)
        {
            if (Mathf.Abs(angle) < 1e-7f)
            {
                return;
            }
            Vector3 com = body.worldCenterOfMass;
            Vector3 v = axis * Mathf.Sin(angle * 0.5f);
            Quaternion q = new Quaternion(v.x, v.y, v.z, Mathf.Cos(angle * 0.5f));
            Quaternion r = PhysicsGeometry.Normalize(PhysicsGeometry.Multiply(q, body.transform.rotation));
            SetPose(body, com + PhysicsGeometry.Rotate(q, body.transform.position - com), r);
        }

        private static Vector3 PointVelocity(Rigidbody body, Vector3 r)
        {
            return body.velocity + Vector3.Cross(body.angularVelocity, r);
        }

        // Change of the anchor's relative velocity per unit impulse along e (a pushed one way, b the other).
        private static Vector3 PointResponse(Rigidbody a, Vector3 ra, Rigidbody b, Vector3 rb, Vector3 e)
        {
            return PointResponse(a, ra, e) + (b != null ? PointResponse(b, rb, e) : Vector3.zero);
        }

        // Change of the point's velocity per unit impulse along e.
        private static Vector3 PointResponse(Rigidbody body, Vector3 r, Vector3 e)
        {
            if (!body.IsDynamic)
            {
                return Vector3.zero;
            }
            return e * body.InverseMass + Vector3.Cross(body.ApplyInverseInertia(Vector3.Cross(r, e)), r);
        }

        private static void ApplyImpulse(Rigidbody body, Vector3 r, Vector3 p)
        {
            if (!body.IsDynamic)
            {
                return;
            }
            body.SetVelocityInternal(body.velocity + p * body.InverseMass);
            body.SetAngularVelocityInternal(body.angularVelocity + body.ApplyInverseInertia(Vector3.Cross(r, p)));
        }

        private struct Entry
        {
            public Collider collider;
            public Rigidbody body;
            public Vector3 min, max;
        }

        private static void Contacts(HashSet<PairKey> jointed, List<Action> messages)
        {
            List<Entry> entries = new List<Entry>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Entry e = new Entry();
                e.collider = c;
                e.body = c.attachedRigidbody;
                c.GetShape().GetAabb(out e.min, out e.max);
                entries.Add(e);
            }
            entries.Sort((a, b) => a.min.x.CompareTo(b.min.x));
            Dictionary<PairKey, bool> current = new Dictionary<PairKey, bool>();
            const float margin = 0.05f;
            for (int i = 0; i < entries.Count; i++)
            {
                Entry a = entries[i];
                for (int j = i + 1; j < entries.Count && entries[j].min.x <= a.max.x + margin; j++)
                {
                    Entry b = entries[j];
                    if (b.min.y > a.max.y + margin || a.min.y > b.max.y + margin || b.min.z > a.max.z + margin || a.min.z > b.max.z + margin)
                    {
                        continue;
                    }
                    if ((a.body != null && ReferenceEquals(a.body, b.body)) || (a.body != null && b.body != null && jointed.Contains(new PairKey(a.body, b.body))))
                    {
                        continue;
                    }
                    bool trigger = a.collider.isTrigger || b.collider.isTrigger;
                    bool dynA = a.body != null && a.body.IsDynamic, dynB = b.body != null && b.body.IsDynamic;
                    if (trigger ? (a.body == null && b.body == null) : !(dynA || dynB))
                    {
                        continue;
                    }
                    PhysicsShape sa = a.collider.GetShape(), sb = b.collider.GetShape();
                    Vector3 n, point;
                    float separation;
                    if (!PhysicsGeometry.Contact(ref sa, ref sb, a.collider.contactOffset + b.collider.contactOffset, out n, out separation, out point))
                    {
                        continue;
                    }
                    if (trigger && separation > 0f)
                    {
                        continue;
                    }
                    PairKey key = new PairKey(a.collider, b.collider);
                    current[key] = trigger;
                    bool stay = s_Pairs.ContainsKey(key);
                    if (trigger)
                    {
                        string name = stay ? "OnTriggerStay" : "OnTriggerEnter";
                        Collider ca = a.collider, cb = b.collider;
                        messages.Add(() => Send(ca, name, cb));
                        messages.Add(() => Send(cb, name, ca));
                        continue;
                    }
                    Resolve(a, b, dynA, dynB, n, separation, point, stay ? "OnCollisionStay" : "OnCollisionEnter", messages);
                }
            }
            foreach (KeyValuePair<PairKey, bool> old in s_Pairs)
            {
                if (current.ContainsKey(old.Key))
                {
                    continue;
                }
                Collider ca = (Collider)old.Key.a, cb = (Collider)old.Key.b;
                if (ca == null || cb == null || !ca.enabled || !cb.enabled || !ca.gameObject.activeInHierarchy || !cb.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (old.Value)
                {
                    messages.Add(() => Send(ca, "OnTriggerExit", cb));
                    messages.Add(() => Send(cb, "OnTriggerExit", ca));
                }
                else
                {
                    Rigidbody ba = ca.attachedRigidbody, bb = cb.attachedRigidbody;
                    Collision forA = new Collision(cb, bb, new ContactPoint[0], Vector3.zero, Vector3.zero);
                    Collision forB = new Collision(ca, ba, new ContactPoint[0], Vector3.zero, Vector3.zero);
                    messages.Add(() => Send(ca, "OnCollisionExit", forA));
                    messages.Add(() => Send(cb, "OnCollisionExit", forB));
                }
            }
            s_Pairs = current;
        }

        // Bodies held together by joints with locked linear motion (a ragdoll, a car and its wheels); in a
        // contact between two such groups each group takes the impulse whole, as the engine's solver passes
        // it on through the joints.
        private static void GroupJointed()
        {
            s_Groups = new Dictionary<Rigidbody, List<Rigidbody>>(ReferenceEqualityComparer.Instance);
            foreach (Joint joint in Object.FindObjectsOfType<Joint>())
            {
                Rigidbody a = joint.GetComponent<Rigidbody>(), b = joint.connectedBody;
                if (a == null || b == null || !joint.LinearLocked)
                {
                    continue;
                }
                List<Rigidbody> ga = GroupOf(a), gb = GroupOf(b);
                if (!ReferenceEquals(ga, gb))
                {
                    ga.AddRange(gb);
                    foreach (Rigidbody r in gb)
                    {
                        s_Groups[r] = ga;
                    }
                }
            }
        }

        private static List<Rigidbody> GroupOf(Rigidbody body)
        {
            List<Rigidbody> group;
            if (!s_Groups.TryGetValue(body, out group))
            {
                s_Groups[body] = group = new List<Rigidbody> { body };
            }
            return group;
        }

        // The bodies a contact between two moving bodies moves on body's side: its group when the other
        // body is in another group and no member of body's group is kinematic; else body alone.
        private static List<Rigidbody> Moved(Rigidbody body, Rigidbody other, bool bothMove, out float inverseMass)
        {
            List<Rigidbody> group, otherGroup;
            if (bothMove && s_Groups.TryGetValue(body, out group) && s_Groups.TryGetValue(other, out otherGroup) && !ReferenceEquals(group, otherGroup) && group.TrueForAll(r => r.IsDynamic))
            {
                float mass = 0f;
                foreach (Rigidbody r in group)
                {
                    mass += r.mass;
                }
                inverseMass = 1f / mass;
                return group;
            }
            inverseMass = body.InverseMass;
            return new List<Rigidbody> { body };
        }

        // Stops the approach along the normal (n points from b to a) and pushes the bodies apart.
        private static void Resolve(Entry a, Entry b, bool dynA, bool dynB, Vector3 n, float separation, Vector3 point, string message, List<Action> messages)
        {
            float ia = 0f, ib = 0f;
            List<Rigidbody> movedA = dynA ? Moved(a.body, b.body, dynB, out ia) : null, movedB = dynB ? Moved(b.body, a.body, dynA, out ib) : null;
            float sum = ia + ib;
            Vector3 va = a.body != null ? a.body.velocity : Vector3.zero, vb = b.body != null ? b.body.velocity : Vector3.zero;
            float approach = Vector3.Dot(va - vb, n);
            float j = 0f;
            if (approach < 0f)
            {
                float e = (Bounciness(a.collider) + Bounciness(b.collider)) * 0.5f;
                j = -(1f + e) * approach / sum;
                Vector3 p = n * j + Friction(a.collider, b.collider, va - vb - n * approach, j, sum);
                for (int i = 0; dynA && i < movedA.Count; i++)
                {
                    movedA[i].SetVelocityInternal(movedA[i].velocity + p * ia);
                }
                for (int i = 0; dynB && i < movedB.Count; i++)
                {
                    movedB[i].SetVelocityInternal(movedB[i].velocity - p * ib);
                }
            }
            if (separation < 0f)
            {
                if (dynA)
                {
                    Translate(a.body, n * (-separation * ia / sum));
                }
                if (dynB)
                {
                    Translate(b.body, n * (separation * ib / sum));
                }
            }
            if (dynA && a.body.Sleeping && j * ia > WakeSpeed)
            {
                a.body.WakeUp();
            }
            if (dynB && b.body.Sleeping && j * ib > WakeSpeed)
            {
                b.body.WakeUp();
            }
            Collider ca = a.collider, cb = b.collider;
            Collision forA = new Collision(cb, b.body, new ContactPoint[] { new ContactPoint(point, n, ca, cb, separation) }, vb - va, n * j);
            Collision forB = new Collision(ca, a.body, new ContactPoint[] { new ContactPoint(point, -n, cb, ca, separation) }, va - vb, -n * j);
            messages.Add(() => Send(ca, message, forA));
            messages.Add(() => Send(cb, message, forB));
        }

        // Coulomb friction on a's side against the slip (a's velocity off the normal relative to b's): the slip
        // stops when that takes at most the static friction times the normal impulse, else the dynamic friction
        // times it slows it down.
        private static Vector3 Friction(Collider a, Collider b, Vector3 slip, float normalImpulse, float inverseMass)
        {
            float speed = slip.magnitude;
            if (speed < 1e-6f)
            {
                return Vector3.zero;
            }
            PhysicMaterial ma = a.sharedMaterial != null ? a.sharedMaterial : s_DefaultMaterial;
            PhysicMaterial mb = b.sharedMaterial != null ? b.sharedMaterial : s_DefaultMaterial;
            PhysicMaterialCombine mode = CombineRank(ma.frictionCombine) >= CombineRank(mb.frictionCombine) ? ma.frictionCombine : mb.frictionCombine;
            float stop = speed / inverseMass;
            if (stop <= Combine(mode, ma.staticFriction, mb.staticFriction) * normalImpulse)
            {
                return slip * (-stop / speed);
            }
            return slip * (-Combine(mode, ma.dynamicFriction, mb.dynamicFriction) * normalImpulse / speed);
        }

        private static readonly PhysicMaterial s_DefaultMaterial = new PhysicMaterial();

        private static int CombineRank(PhysicMaterialCombine mode)
        {
            return mode == PhysicMaterialCombine.Average ? 0 : mode == PhysicMaterialCombine.Minimum ? 1 : mode == PhysicMaterialCombine.Multiply ? 2 : 3;
        }

        private static float Combine(PhysicMaterialCombine mode, float x, float y)
        {
            switch (mode)
            {
                case PhysicMaterialCombine.Minimum: return Mathf.Min(x, y);
                case PhysicMaterialCombine.Multiply: return x * y;
                case PhysicMaterialCombine.Maximum: return Mathf.Max(x, y);
                default: return (x + y) * 0.5f;
            }
        }

        private static float Bounciness(Collider c)
        {
            PhysicMaterial m = c.sharedMaterial;
            return m != null ? Mathf.Clamp01(m.bounciness) : 0f;
        }

        // To the collider's object, and to its rigidbody's object when that is another one.
        private static void Send(Collider c, string message, object arg)
        {
            if (c == null)
            {
                return;
            }
            GameObject go = c.gameObject;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = c.attachedRigidbody;
            if (body != null && !ReferenceEquals(body.gameObject, go))
            {
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        // Unordered pair of objects compared by reference.
        private struct PairKey : IEquatable<PairKey>
        {
            public readonly object a, b;

            public PairKey(object x, object y)
            {
                bool swap = RuntimeHelpers.GetHashCode(x) > RuntimeHelpers.GetHashCode(y);
                a = swap ? y : x;
                b = swap ? x : y;
            }

            public bool Equals(PairKey o)
            {
                return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            }

            public override bool Equals(object o)
            {
                return o is PairKey && Equals((PairKey)o);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
            }
        }
    }
}
