// Plain stand-in of the engine's physics and navigation, written for this project's scripts; not the
// engine's code: rays and overlaps against boxes and spheres, rigidbodies under gravity that stop on
// contact, and agents that walk straight to their destination.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        static readonly Dictionary<int, string> projectLayers = new Dictionary<int, string>();

        /// <summary>Host: the project's layer names (the tags and layers setting).</summary>
        public static void SetLayerName(int layer, string layerName) { projectLayers[layer] = layerName; }

        public static int NameToLayer(string layerName)
        {
            int i = Array.IndexOf(names, layerName);
            if (i >= 0) return i;
            foreach (KeyValuePair<int, string> p in projectLayers)
                if (p.Value == layerName) return p.Key;
            return -1;
        }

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

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        /// <summary>
        /// This stub always gives the hit collider's transform, unlike Unity, which gives the
        /// transform of the collider's attached Rigidbody when there is one.
        /// </summary>
        public Transform transform { get { return collider is null ? null : collider.transform; } }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public abstract class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 center;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        /// <summary>Distance along the ray to the surface, or a negative value when missed or started inside.</summary>
        internal abstract float Cast(Ray ray, out Vector3 normal);

        internal abstract Vector3 ClosestPoint(Vector3 p);

        /// <summary>The radius of the sphere that stands for this collider when two colliders are tested.</summary>
        internal abstract float Reach { get; }

        internal bool Overlaps(Collider other, float skin = 0f)
        {
            if (this is SphereCollider)
                return (other.ClosestPoint(WorldCenter) - WorldCenter).magnitude <= Reach + skin;
            if (other is SphereCollider)
                return other.Overlaps(this, skin);
            return (other.ClosestPoint(WorldCenter) - WorldCenter).magnitude <= Reach + skin;
        }

        internal bool Live { get { return !destroyed && enabled && gameObject.inScene && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override float Reach { get { return size.magnitude * 0.5f; } }

        internal override float Cast(Ray ray, out Vector3 normal)
        {
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 o = inv * (ray.origin - WorldCenter);
            Vector3 d = inv * ray.direction;
            Vector3 half = size * 0.5f;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            Vector3 n = Vector3.zero;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float ha = axis == 0 ? half.x : axis == 1 ? half.y : half.z;
                if (Mathf.Abs(da) < 1e-8f)
                {
                    if (oa < -ha || oa > ha) { normal = Vector3.zero; return -1f; }
                    continue;
                }
                float t1 = (-ha - oa) / da, t2 = (ha - oa) / da;
                float sign = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1f; }
                if (t1 > tMin)
                {
                    tMin = t1;
                    n = new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
                }
                tMax = Mathf.Min(tMax, t2);
            }
            normal = transform.rotation * n;
            return tMin <= tMax && tMin >= 0f ? tMin : -1f;
        }

        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Quaternion rot = transform.rotation;
            Vector3 local = Quaternion.Inverse(rot) * (p - WorldCenter);
            Vector3 half = size * 0.5f;
            local = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
            return WorldCenter + rot * local;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override float Reach { get { return radius; } }

        internal override float Cast(Ray ray, out Vector3 normal)
        {
            Vector3 oc = ray.origin - WorldCenter;
            float b = Vector3.Dot(oc, ray.direction);
            float c = oc.sqrMagnitude - radius * radius;
            float disc = b * b - c;
            normal = Vector3.zero;
            if (c <= 0f || disc < 0f) return -1f;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f) return -1f;
            normal = (ray.GetPoint(t) - WorldCenter).normalized;
            return t;
        }

        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 d = p - WorldCenter;
            return d.magnitude <= radius ? p : WorldCenter + d.normalized * radius;
        }
    }

    public class CharacterJoint : Component { }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Here velocity changes at once, and Force is scaled by Time.deltaTime. In Unity the
            // force is held until the next physics step, which uses the fixed time step, so
            // velocity read right after the call does not show it yet.
            if (!isKinematic) velocity += Change(force, mode);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            if (isKinematic) return;
            // angularVelocity is stored and capped, but Step never turns the body by it. Unity
            // rotates rigidbodies by their angular velocity.
            angularVelocity += transform.rotation * Change(torque, mode);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }

        Vector3 Change(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return v * (Time.deltaTime / mass);
                case ForceMode.Acceleration: return v * Time.deltaTime;
                case ForceMode.Impulse: return v / mass;
                default: return v;
            }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        internal static void ResetContacts() { contacts.Clear(); }

        static List<Collider> Colliders()
        {
            List<Collider> res = new List<Collider>();
            foreach (GameObject go in EngineLoop.SceneObjects())
                foreach (Component c in go.components)
                    if (c is Collider col && col.Live) res.Add(col);
            return res;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }

        /// <summary>The nearest hit within the distance on the mask's layers.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t = c.Cast(ray, out Vector3 normal);
                if (t >= 0f && t <= best)
                {
                    best = t;
                    found = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = normal, distance = t, collider = c };
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> res = new List<Collider>();
            foreach (Collider c in Colliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && (c.ClosestPoint(position) - position).magnitude <= radius) res.Add(c);
            return res.ToArray();
        }

        /// <summary>Moves the rigidbodies and sends OnCollisionEnter and OnTriggerEnter for new contacts.</summary>
        internal static void Step(float dt)
        {
            List<Collider> colliders = Colliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb is null || rb.isKinematic || !go.activeInHierarchy) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                Vector3 from = rb.transform.position;
                rb.transform.position = from + rb.velocity * dt;
                foreach (Collider mine in go.GetComponents<Collider>())
                {
                    if (!mine.Live) continue;
                    foreach (Collider other in colliders)
                    {
                        if (other.transform.root == go.transform.root) continue;
                        if (!mine.Overlaps(other))
                        {
                            // A body resting on a collider stays in touch with it: no new OnCollisionEnter.
                            if (contacts.Contains((mine, other)) && mine.Overlaps(other, 0.3f)) now.Add((mine, other));
                            continue;
                        }
                        now.Add((mine, other));
                        if (mine.isTrigger || other.isTrigger) continue;
                        // A blocked body is put back where it started the step and its velocity is
                        // zeroed. Unity's solver would instead resolve the contact, so the body
                        // could slide or bounce.
                        rb.transform.position = from;
                        rb.velocity = Vector3.zero;
                        if (!contacts.Contains((mine, other)))
                        {
                            Message(go, "OnCollisionEnter", new Collision { collider = other });
                            Message(other.gameObject, "OnCollisionEnter", new Collision { collider = mine });
                        }
                    }
                }
            }
            // Trigger pairs are tested between any two colliders, with no rigidbody needed. In
            // Unity, two colliders with no rigidbody on either side raise no trigger events.
            foreach (Collider trigger in colliders)
            {
                if (!trigger.isTrigger) continue;
                foreach (Collider other in colliders)
                {
                    if (other == trigger || other.transform.root == trigger.transform.root || !trigger.Overlaps(other)) continue;
                    now.Add((trigger, other));
                    if (contacts.Contains((trigger, other))) continue;
                    Message(trigger.gameObject, "OnTriggerEnter", other);
                    Message(other.gameObject, "OnTriggerEnter", trigger);
                }
            }
            // Only Enter messages exist here: pairs that end are dropped without OnCollisionExit
            // or OnTriggerExit, and no Stay messages are sent. Unity sends all of these.
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Message(GameObject go, string method, object arg)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled) EngineLoop.Send(mb, method, arg);
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshObstacle : Behaviour
    {
        public float radius = 0.5f;
    }

    /// <summary>An enabled agent with a destination walks straight to it at its speed and stops there.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        /// <summary>
        /// Nothing reads avoidancePriority, and agents pass through NavMeshObstacle objects and
        /// through each other. In Unity both feed the agents' avoidance.
        /// </summary>
        public int avoidancePriority = 50;
        Vector3 target;
        Vector3 currentVelocity;

        public bool hasPath { get; private set; }

        public Vector3 destination
        {
            get { return hasPath ? target : transform.position; }
            set
            {
                if (!enabled) return;
                // The navigation mesh is the ground the agent stands on: the point is taken at its height.
                target = new Vector3(value.x, transform.position.y, value.z);
                hasPath = true;
            }
        }

        public Vector3 velocity
        {
            get { return enabled ? currentVelocity : Vector3.zero; }
            set { currentVelocity = value; }
        }

        public Vector3 nextPosition { get { return transform.position; } }

        public void ResetPath() { hasPath = false; }

        internal override void OnEnabledChanged()
        {
            if (!enabled)
            {
                hasPath = false;
                currentVelocity = Vector3.zero;
            }
        }

        internal static void StepAll(float dt)
        {
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                NavMeshAgent agent = go.GetComponent<NavMeshAgent>();
                if (agent is null || !agent.isActiveAndEnabled) continue;
                if (!agent.hasPath)
                {
                    agent.currentVelocity = Vector3.zero;
                    continue;
                }
                Vector3 pos = go.transform.position;
                Vector3 to = agent.target - pos;
                float step = agent.speed * dt;
                // The agent moves at full speed at once, with no acceleration, no stopping
                // distance and no path around obstacles, unlike Unity's agent.
                if (to.magnitude <= step)
                {
                    go.transform.position = agent.target;
                    agent.currentVelocity = to / dt;
                    agent.hasPath = false;
                }
                else
                {
                    agent.currentVelocity = to.normalized * agent.speed;
                    go.transform.position = pos + agent.currentVelocity * dt;
                }
            }
        }
    }
}
