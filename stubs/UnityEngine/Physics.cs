// Stand-in for Unity 4 physics, plain: colliders have world bounds, rays and sphere casts hit the
// nearest one, rigidbodies fall and move in fixed steps, overlaps raise OnCollisionEnter or
// OnTriggerEnter once, a body stops on what does not move, and a joint pulls its connected body.
// No solver and no rotation physics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126,
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        /// <summary>
        /// Each collider's world bounds here are the axis-aligned box around the eight transformed
        /// corners of its local box. Every cast, overlap and contact below uses only these boxes,
        /// so a sphere or capsule acts as its bounding box, unlike Unity, which tests the true
        /// shape.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 c = LocalCenter, e = LocalSize * 0.5f;
                Bounds b = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(m.MultiplyPoint3x4(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null)
                        return r;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return Vector3.one * radius * 2f; } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize
        {
            get
            {
                Vector3 s = Vector3.one * radius * 2f;
                s[direction] = Mathf.Max(height, radius * 2f);
                return s;
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        internal Vector3 m_pendingVelocity;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: m_pendingVelocity += force * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Acceleration: m_pendingVelocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: m_pendingVelocity += force / mass; break;
                default: m_pendingVelocity += force; break;
            }
        }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        /// <summary>
        /// breakForce is never read in this stub, so joints never break, unlike Unity, where a
        /// joint breaks once the force on it exceeds this value. The four joint types below also
        /// all act the same in Step.
        /// </summary>
        public float breakForce = float.PositiveInfinity;
        public Vector3 anchor;
    }

    public class HingeJoint : Joint { }
    public class FixedJoint : Joint { }
    public class CharacterJoint : Joint { }
    public class SpringJoint : Joint { }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider thisCollider { get; set; }
        public Collider otherCollider { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static HashSet<(int, int)> s_ignoredLayers = new HashSet<(int, int)>();
        static HashSet<(Collider, Collider)> s_contacts = new HashSet<(Collider, Collider)>();
        const float ContactEpsilon = 1e-3f;

        internal static void Reset()
        {
            s_ignoredLayers.Clear();
            s_contacts.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                s_ignoredLayers.Add((layer1, layer2));
                s_ignoredLayers.Add((layer2, layer1));
            }
            else
            {
                s_ignoredLayers.Remove((layer1, layer2));
                s_ignoredLayers.Remove((layer2, layer1));
            }
        }

        static List<T> Live<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (GameObject go in Engine.s_objects)
                if (!go.m_destroyed && go.activeInHierarchy)
                    foreach (Component c in go.m_components)
                        if (c is T t && !c.m_destroyed)
                            list.Add(t);
            return list;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray, 0f, out hitInfo, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(new Ray(origin, direction), 0f, out hitInfo, distance, layerMask);
        }

        public static bool SphereCast(Ray ray, float radius, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Cast(ray, radius, out hit, distance, layerMask);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray, radius, out hitInfo, distance, layerMask);
        }

        static bool Cast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (Collider c in Live<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                Bounds b = c.bounds;
                Bounds expanded = b;
                // Bounds.Expand grows the size, so radius * 2 widens each side by radius. The
                // sphere cast is thus a ray tested against the grown box, which also hits near the
                // box corners where Unity's swept sphere would pass by.
                expanded.Expand(radius * 2f);
                float d;
                if (!expanded.IntersectRay(ray, out d) || d > maxDistance || d >= best)
                    continue;
                best = d;
                Vector3 p = b.ClosestPoint(ray.GetPoint(d));
                hitInfo = new RaycastHit { point = p, distance = d, collider = c, normal = FaceNormal(b, p) };
            }
            return hitInfo.collider != null;
        }

        static Vector3 FaceNormal(Bounds b, Vector3 p)
        {
            Vector3 n = Vector3.zero;
            float best = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float toMin = Mathf.Abs(p[axis] - b.min[axis]), toMax = Mathf.Abs(b.max[axis] - p[axis]);
                if (toMin < best) { best = toMin; n = Vector3.zero; n[axis] = -1f; }
                if (toMax < best) { best = toMax; n = Vector3.zero; n[axis] = 1f; }
            }
            return n;
        }

        static int Depth(Transform t)
        {
            int d = 0;
            for (; t.parent != null; t = t.parent)
                d++;
            return d;
        }

        static bool Moves(Rigidbody r) { return r != null && !r.isKinematic; }

        internal static void Step(float dt)
        {
            List<Rigidbody> bodies = Live<Rigidbody>();
            HashSet<Rigidbody> held = new HashSet<Rigidbody>();
            Dictionary<Rigidbody, Vector3> pulled = new Dictionary<Rigidbody, Vector3>();
            // Joints act on position, not force. A moving connected body gets the velocity that
            // lands it on the joint's world anchor in one step. A moving body joined to one that
            // does not move gets zero velocity and ignores gravity, unlike Unity's joint
            // constraints.
            foreach (Joint j in Live<Joint>())
            {
                if (j.connectedBody == null)
                    continue;
                if (Moves(j.connectedBody))
                    pulled[j.connectedBody] = j.transform.TransformPoint(j.anchor);
                else if (Moves(j.rigidbody))
                    held.Add(j.rigidbody);
            }

            bodies.Sort((a, b) => Depth(a.transform).CompareTo(Depth(b.transform)));
            Dictionary<Rigidbody, Vector3> targets = new Dictionary<Rigidbody, Vector3>();
            foreach (Rigidbody r in bodies)
            {
                if (r.isKinematic)
                {
                    r.m_pendingVelocity = Vector3.zero;
                    continue;
                }
                Vector3 pos = r.position;
                Vector3 v = r.velocity + r.m_pendingVelocity;
                r.m_pendingVelocity = Vector3.zero;
                if (held.Contains(r))
                    v = Vector3.zero;
                else if (pulled.TryGetValue(r, out Vector3 target))
                    v = (target - pos) / dt;
                else
                {
                    if (r.useGravity)
                        v += gravity * dt;
                    v *= Mathf.Clamp01(1f - r.drag * dt);
                }
                if ((r.constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
                if ((r.constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
                if ((r.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
                r.velocity = v;
                targets[r] = pos + v * dt;
            }
            foreach (Rigidbody r in bodies)
                if (targets.TryGetValue(r, out Vector3 p))
                    r.position = p;

            Collide();
        }

        static void Collide()
        {
            List<Collider> colliders = Live<Collider>().FindAll(c => c.enabled);
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            Dictionary<(Collider, Collider), Vector3> relative = new Dictionary<(Collider, Collider), Vector3>();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int k = i + 1; k < colliders.Count; k++)
                {
                    Collider a = colliders[i], b = colliders[k];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Colliders under the same root never collide here, even with separate
                    // rigidbodies. Only Enter messages are ever raised, while Unity also sends the
                    // Stay and Exit messages for collisions and triggers.
                    if ((ra == null && rb == null) || a.transform.root == b.transform.root || s_ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer)))
                        continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Moves(ra) && !Moves(rb))
                        continue;
                    Bounds ba = a.bounds, bb = b.bounds;
                    ba.Expand(ContactEpsilon);
                    if (!ba.Intersects(bb))
                        continue;
                    now.Add((a, b));
                    if (!s_contacts.Contains((a, b)))
                    {
                        entered.Add((a, b));
                        relative[(a, b)] = (ra != null ? ra.velocity : Vector3.zero) - (rb != null ? rb.velocity : Vector3.zero);
                    }
                    if (trigger)
                        continue;
                    // Only a moving body against one that does not move is pushed apart. Two
                    // moving bodies keep passing through each other, unlike Unity's solver.
                    if (Moves(ra) && !Moves(rb))
                        Separate(ra, a.bounds, bb);
                    else if (Moves(rb) && !Moves(ra))
                        Separate(rb, bb, a.bounds);
                }
            s_contacts = now;

            foreach ((Collider a, Collider b) in entered)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                    b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
                    continue;
                }
                Bounds ba = a.bounds, bb = b.bounds;
                Vector3 point = (Vector3.Max(ba.min, bb.min) + Vector3.Min(ba.max, bb.max)) * 0.5f;
                Vector3 rel = relative[(a, b)];
                // Each side gets one contact at the centre of the overlap box. Its normal points
                // from the other collider's centre to its own, rather than coming from the
                // touching surfaces.
                a.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = b, relativeVelocity = rel, contacts = new[] { new ContactPoint { point = point, normal = (ba.center - bb.center).normalized, thisCollider = a, otherCollider = b } } }, SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = a, relativeVelocity = -rel, contacts = new[] { new ContactPoint { point = point, normal = (bb.center - ba.center).normalized, thisCollider = b, otherCollider = a } } }, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>Pushes the moving body out along the axis of least overlap and stops it.</summary>
        static void Separate(Rigidbody body, Bounds mine, Bounds other)
        {
            int axis = 0;
            float best = float.PositiveInfinity, push = 0f;
            for (int i = 0; i < 3; i++)
            {
                float overlap = Mathf.Min(mine.max[i], other.max[i]) - Mathf.Max(mine.min[i], other.min[i]);
                if (overlap < best)
                {
                    best = overlap;
                    axis = i;
                    push = mine.center[i] >= other.center[i] ? overlap : -overlap;
                }
            }
            if (best <= 0f)
                return;
            Vector3 offset = Vector3.zero;
            offset[axis] = push;
            body.position += offset;
            // The whole velocity is cleared, not just the part along the push axis, so a body that
            // lands also loses its sideways motion. Unity keeps the sliding part, subject to
            // friction.
            body.velocity = Vector3.zero;
        }
    }
}
