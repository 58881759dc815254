// Stands in for the Unity engine: rigid bodies, colliders taken as boxes, casts and overlaps, and
// the trigger and collision messages. A moving body is kept out of still colliders; moving bodies
// pass through each other.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;
        public float linearDamping;
        public float angularDamping = 0.05f;
        public Vector3 linearVelocity;
        public Vector3 angularVelocity;
        Vector3 acceleration, velocityChange, angularAcceleration, angularVelocityChange;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: acceleration += force / mass; break;
                case ForceMode.Acceleration: acceleration += force; break;
                case ForceMode.Impulse: velocityChange += force / mass; break;
                case ForceMode.VelocityChange: velocityChange += force; break;
            }
        }

        /// <summary>The body's inertia is one on every axis, as for a body with no collider shape.</summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) angularAcceleration += torque;
            else angularVelocityChange += torque;
        }

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                linearVelocity += (acceleration + (useGravity ? Physics.gravity : Vector3.zero)) * dt + velocityChange;
                linearVelocity *= Mathf.Max(0f, 1f - linearDamping * dt);
                angularVelocity += angularAcceleration * dt + angularVelocityChange;
                angularVelocity *= Mathf.Max(0f, 1f - angularDamping * dt);
                if (freezeRotation) angularVelocity = Vector3.zero;
                if (angularVelocity.magnitude > 7f) angularVelocity = angularVelocity.normalized * 7f;
                transform.position += linearVelocity * dt;
                float w = angularVelocity.magnitude;
                if (w > 0f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
            }
            acceleration = velocityChange = angularAcceleration = angularVelocityChange = Vector3.zero;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal abstract void LocalBox(out Vector3 center, out Vector3 half);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override void LocalBox(out Vector3 c, out Vector3 half) { c = center; half = size * 0.5f; }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>
        /// The capsule always stands along local Y here, while Unity's CapsuleCollider has a
        /// direction setting for the X, Y or Z axis.
        /// </summary>
        internal override void LocalBox(out Vector3 c, out Vector3 half) { c = center; half = new Vector3(radius, Mathf.Max(height * 0.5f, radius), radius); }
    }

    /// <summary>The mesh is missing art: a unit box.</summary>
    public class MeshCollider : Collider
    {
        internal override void LocalBox(out Vector3 c, out Vector3 half) { c = Vector3.zero; half = Vector3.one * 0.5f; }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public struct LayerMask
    {
        internal static readonly string[] names = new string[32];
        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
        }

        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static string LayerToName(int layer) => names[layer] ?? "";

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        /// <summary>The layer collision matrix of the project settings: the layers each layer ignores.</summary>
        internal static readonly int[] layersIgnored = new int[32];

        /// <summary>An oriented box in world space.</summary>
        internal struct Box
        {
            public Collider collider;
            public Rigidbody body;
            public Vector3 c, min, max;
            public Vector3[] axes;
            public float[] half;

            public Vector3 Closest(Vector3 p)
            {
                Vector3 d = p - c, q = c;
                for (int i = 0; i < 3; i++) q += axes[i] * Mathf.Clamp(Vector3.Dot(d, axes[i]), -half[i], half[i]);
                return q;
            }

            /// <summary>Entry distance of the ray into the box grown by r, or -1; a start inside gives 0.</summary>
            public float Enter(Vector3 origin, Vector3 dir, float r, float maxDistance)
            {
                float tMin = 0f, tMax = maxDistance;
                Vector3 d = origin - c;
                for (int i = 0; i < 3; i++)
                {
                    float o = Vector3.Dot(d, axes[i]), v = Vector3.Dot(dir, axes[i]), h = half[i] + r;
                    if (MathF.Abs(v) < 1e-8f)
                    {
                        if (MathF.Abs(o) > h) return -1f;
                        continue;
                    }
                    float t1 = (-h - o) / v, t2 = (h - o) / v;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    tMin = MathF.Max(tMin, t1);
                    tMax = MathF.Min(tMax, t2);
                    if (tMin > tMax) return -1f;
                }
                return tMin;
            }
        }

        static List<Box> Boxes(int layerMask)
        {
            var boxes = new List<Box>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component comp in go.components)
                {
                    if (comp is not Collider col || !col.enabled || col.isDestroyed) continue;
                    col.LocalBox(out Vector3 lc, out Vector3 lh);
                    Transform t = col.transform;
                    Quaternion rot = t.rotation;
                    Vector3 s = t.lossyScale;
                    var b = new Box
                    {
                        collider = col,
                        body = col.attachedRigidbody,
                        c = t.TransformPoint(lc),
                        axes = new[] { rot * Vector3.right, rot * Vector3.up, rot * Vector3.forward },
                        half = new[] { MathF.Abs(lh.x * s.x), MathF.Abs(lh.y * s.y), MathF.Abs(lh.z * s.z) },
                    };
                    Vector3 ext = Vector3.zero;
                    for (int i = 0; i < 3; i++)
                        ext += new Vector3(MathF.Abs(b.axes[i].x), MathF.Abs(b.axes[i].y), MathF.Abs(b.axes[i].z)) * b.half[i];
                    b.min = b.c - ext;
                    b.max = b.c + ext;
                    boxes.Add(b);
                }
            }
            return boxes;
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            foreach (Box b in Boxes(layerMask))
                if ((b.Closest(position) - position).sqrMagnitude <= radius * radius) return true;
            return false;
        }

        /// <summary>The nearest collider that the sphere meets along the ray; one it overlaps at the start is not hit.</summary>
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (Box b in Boxes(layerMask))
            {
                if ((b.Closest(ray.origin) - ray.origin).sqrMagnitude <= radius * radius) continue;
                float t = b.Enter(ray.origin, ray.direction, radius, maxDistance);
                if (t < 0f || t >= best) continue;
                best = t;
                hitInfo = new RaycastHit { collider = b.collider, distance = t, point = b.Closest(ray.GetPoint(t)) };
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask)
        {
            var found = new List<Collider>();
            Vector3 d = point1 - point0;
            float length = d.magnitude;
            Vector3 dir = length > 0f ? d / length : Vector3.forward;
            foreach (Box b in Boxes(layerMask))
                if (b.Enter(point0, dir, radius, length) >= 0f) found.Add(b.collider);
            return found.ToArray();
        }

        /// <summary>How deep the boxes overlap (0 or less when apart), and the direction that parts b from a.</summary>
        static float Overlap(Box a, Box b, out Vector3 normal)
        {
            normal = Vector3.up;
            float best = float.MaxValue;
            Vector3 d = b.c - a.c;
            var axes = new List<Vector3>(15);
            axes.AddRange(a.axes);
            axes.AddRange(b.axes);
            foreach (Vector3 x in a.axes)
                foreach (Vector3 y in b.axes)
                {
                    Vector3 cross = Vector3.Cross(x, y);
                    if (cross.sqrMagnitude > 1e-6f) axes.Add(cross.normalized);
                }
            foreach (Vector3 axis in axes)
            {
                float ra = 0f, rb = 0f;
                for (int i = 0; i < 3; i++)
                {
                    ra += a.half[i] * MathF.Abs(Vector3.Dot(a.axes[i], axis));
                    rb += b.half[i] * MathF.Abs(Vector3.Dot(b.axes[i], axis));
                }
                float dist = Vector3.Dot(d, axis), depth = ra + rb - MathF.Abs(dist);
                if (depth < 0f) return depth;
                if (depth < best)
                {
                    best = depth;
                    normal = dist < 0f ? -axis : axis;
                }
            }
            return best;
        }

        static Dictionary<(int, int), (Collider, Collider)> triggerPairs = new Dictionary<(int, int), (Collider, Collider)>();
        static HashSet<(int, int)> collisionPairs = new HashSet<(int, int)>();

        /// <summary>One physics step: bodies move, then the trigger and collision messages go out.</summary>
        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Rigidbody rb && !rb.isDestroyed) rb.Integrate(dt);

            List<Box> boxes = Boxes(~0);
            boxes.Sort((p, q) => p.min.x.CompareTo(q.min.x));
            var triggers = new Dictionary<(int, int), (Collider, Collider)>();
            var collisions = new HashSet<(int, int)>();
            var entered = new List<(Box, Box)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                Box a = boxes[i];
                for (int j = i + 1; j < boxes.Count && boxes[j].min.x <= a.max.x; j++)
                {
                    Box b = boxes[j];
                    if ((a.body == null && b.body == null) || (object)a.body == b.body) continue;
                    if ((layersIgnored[a.collider.gameObject.layer] & (1 << b.collider.gameObject.layer)) != 0) continue;
                    if (a.min.y > b.max.y || b.min.y > a.max.y || a.min.z > b.max.z || b.min.z > a.max.z) continue;
                    float depth = Overlap(a, b, out Vector3 normal);
                    if (depth < 0f) continue;
                    var key = a.collider.id < b.collider.id ? (a.collider.id, b.collider.id) : (b.collider.id, a.collider.id);
                    if (a.collider.isTrigger || b.collider.isTrigger)
                    {
                        triggers[key] = (a.collider, b.collider);
                        Send(a.collider, b.collider, triggerPairs.ContainsKey(key) ? "OnTriggerStay" : "OnTriggerEnter");
                    }
                    else if ((a.body != null && !a.body.isKinematic) || (b.body != null && !b.body.isKinematic))
                    {
                        collisions.Add(key);
                        if (!collisionPairs.Contains(key)) entered.Add((a, b));
                        if (Moving(a.body) && !Moving(b.body)) PushOut(a.body, -normal, depth);
                        else if (Moving(b.body) && !Moving(a.body)) PushOut(b.body, normal, depth);
                    }
                }
            }
            foreach (var pair in triggerPairs)
                if (!triggers.ContainsKey(pair.Key) && pair.Value.Item1 && pair.Value.Item2)
                    Send(pair.Value.Item1, pair.Value.Item2, "OnTriggerExit");
            // Only OnCollisionEnter goes out. Unlike Unity, this stub never sends OnCollisionStay
            // or OnCollisionExit. collisionPairs still carries each touching pair over to the next
            // step, so a pair that stays in contact enters just once.
            foreach (var (a, b) in entered)
            {
                // Unlike Unity, this stub gives no contact points or relative velocity. Only the
                // other collider and its body's object, or the collider's own object when it has
                // no body, are filled in.
                SendTo(a.collider, "OnCollisionEnter", new Collision { collider = b.collider, gameObject = b.body != null ? b.body.gameObject : b.collider.gameObject });
                SendTo(b.collider, "OnCollisionEnter", new Collision { collider = a.collider, gameObject = a.body != null ? a.body.gameObject : a.collider.gameObject });
            }
            triggerPairs = triggers;
            collisionPairs = collisions;
        }

        static bool Moving(Rigidbody body) => body != null && !body.isKinematic;

        /// <summary>The one contact response: a moving body is put back out of a still collider and stops going into it.</summary>
        static void PushOut(Rigidbody body, Vector3 normal, float depth)
        {
            body.transform.position += normal * depth;
            float into = Vector3.Dot(body.linearVelocity, normal);
            if (into < 0f) body.linearVelocity -= normal * into;
        }

        static void Send(Collider a, Collider b, string message)
        {
            SendTo(a, message, b);
            SendTo(b, message, a);
        }

        /// <summary>Sends to the behaviours of the collider's object and of its body's object.</summary>
        static void SendTo(Collider target, string message, object arg)
        {
            GameObject own = target.gameObject;
            Rigidbody body = target.attachedRigidbody;
            foreach (GameObject go in body == null || body.gameObject == own ? new[] { own } : new[] { own, body.gameObject })
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour m && m.awoken && !m.isDestroyed && go.activeInHierarchy) m.Send(message, arg);
        }
    }
}
