// Stand-in for Unity's physics (engine): colliders, rigidbodies, raycasts, triggers and the ground plane y = 0.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> Names = new Dictionary<string, int>
        {
            ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5
        };
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => Names.TryGetValue(layerName, out var layer) ? layer : -1;
        /// <summary>Stand-in only: the host registers the project's layers.</summary>
        public static void DefineLayer(int layer, string layerName) => Names[layerName] = layer;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider?.attachedRigidbody;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider?.transform;
    }

    public abstract class Collider : Component
    {
        bool _enabled = true;
        public bool enabled { get => _enabled; set => _enabled = value; }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
        public abstract Bounds bounds { get; }
        internal abstract bool Intersect(Ray ray, out float distance, out Vector3 normal);
        internal bool Live => _enabled && !IsDestroyed && gameObject.activeInHierarchy;
        public override string Describe() => (isTrigger ? "trigger " : "") + (_enabled ? "" : "off");

        protected Bounds WorldBounds(Vector3 center, Vector3 size)
        {
            var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f,
                    new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => WorldBounds(center, size);

        /// <summary>Slab test in the box's local space; a ray that starts inside does not hit it.</summary>
        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0; normal = Vector3.zero;
            var o = transform.InverseTransformPoint(ray.origin) - center;
            var d = transform.InverseTransformVector(ray.direction);
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float half = size[i] * 0.5f;
                if (Mathf.Abs(d[i]) < 1e-8f) { if (o[i] < -half || o[i] > half) return false; continue; }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tMin) { tMin = t1; axis = i; }
                tMax = Mathf.Min(tMax, t2);
            }
            if (tMin > tMax || tMin < 0 || axis < 0) return false;
            var local = Vector3.zero;
            local[axis] = d[axis] > 0 ? -1 : 1;
            normal = transform.TransformDirection(local).normalized;
            distance = Vector3.Distance(ray.origin, transform.TransformPoint(center + o + d * tMin));
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        internal Vector3 WorldCenter => transform.TransformPoint(center);
        internal float WorldRadius => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y), Mathf.Abs(transform.lossyScale.z));
        public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * WorldRadius * 2);

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            var oc = ray.origin - WorldCenter;
            float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - WorldRadius * WorldRadius;
            float disc = b * b - c;
            distance = -b - Mathf.Sqrt(Mathf.Max(disc, 0));
            normal = (ray.GetPoint(distance) - WorldCenter).normalized;
            return c > 0 && disc >= 0 && distance >= 0;
        }
    }

    public class WheelCollider : SphereCollider
    {
        public WheelCollider() { radius = 0.35f; }
        /// <summary>
        /// Gives the collider's world center and the transform's rotation as they stand, whereas
        /// Unity's wheel pose also carries suspension travel, steering and wheel spin, none of
        /// which this stub simulates.
        /// </summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.TransformPoint(center);
            quat = transform.rotation;
        }
    }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public Vector3 centerOfMass { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        const float GroundFriction = 6f;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        public override string Describe() =>
            $"mass={mass:0.#} velocity={velocity}" + (isKinematic ? " kinematic" : "") + (useGravity ? "" : " no-gravity");

        /// <summary>
        /// Only gravity, motion and a ground plane at y = 0 are simulated here, unlike Unity, which
        /// has no built-in ground and collides bodies: in this stub, bodies pass through every
        /// collider, no collision messages are sent and angularVelocity never turns the transform.
        /// </summary>
        internal void Step()
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * Time.fixedDeltaTime;
            transform.position += velocity * Time.fixedDeltaTime;
            var colliders = gameObject.GetComponentsInChildren<Collider>().Where(c => c.Live && !c.isTrigger).ToArray();
            float bottom = colliders.Length > 0 ? colliders.Min(c => c.bounds.min.y) : transform.position.y;
            if (bottom < 0f)
            {
                // On the ground: the fall stops and ground friction slows the slide to a stop.
                transform.position += new Vector3(0, -bottom, 0);
                var slide = new Vector3(velocity.x, 0, velocity.z);
                velocity = Vector3.MoveTowards(slide, Vector3.zero, GroundFriction * Time.fixedDeltaTime);
                angularVelocity = Vector3.zero;
            }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> Touching = new HashSet<(Collider, Collider)>();
        // The project's layer-collision settings: pairs of layers that do not touch.
        static readonly HashSet<(int, int)> IgnoredLayers = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2) => IgnoredLayers.UnionWith(new[] { (layer1, layer2), (layer2, layer1) });

        static IEnumerable<Collider> Colliders() =>
            EngineLoop.AllGameObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.Live);

        /// <summary>
        /// With the default mask of ~0 this stub also hits the Ignore Raycast layer, and it always
        /// skips triggers, whereas Unity's default mask leaves that layer out and by default does
        /// hit triggers.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = ~0)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders())
                if (!c.isTrigger && (layerMask & (1 << c.gameObject.layer)) != 0
                    && c.Intersect(ray, out var distance, out var normal) && distance <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = distance, normal = normal, point = ray.GetPoint(distance) });
            return hits.ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = ~0) =>
            RaycastAll(new Ray(origin, direction), maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = ~0)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        /// <summary>
        /// Triggers fire when world-space bounding boxes overlap rather than the shapes themselves,
        /// need no Rigidbody on either side, skip colliders on the same GameObject and never send
        /// OnTriggerExit, all unlike Unity.
        /// </summary>
        internal static void Step()
        {
            foreach (var body in EngineLoop.AllGameObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).ToArray())
                if (!body.IsDestroyed) body.Step();

            var colliders = Colliders().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var trigger in colliders.Where(c => c.isTrigger))
                foreach (var other in colliders)
                    if (other != trigger && other.gameObject != trigger.gameObject && !now.Contains((other, trigger))
                        && !IgnoredLayers.Contains((trigger.gameObject.layer, other.gameObject.layer))
                        && trigger.bounds.Intersects(other.bounds))
                        now.Add((trigger, other));
            foreach (var (trigger, other) in now)
            {
                if (trigger.IsDestroyed || other.IsDestroyed) continue;
                var message = Touching.Contains((trigger, other)) ? "OnTriggerStay" : "OnTriggerEnter";
                foreach (var mb in trigger.GetComponents<MonoBehaviour>()) if (mb.Awoken) Lifecycle.Send(mb, message, other);
                foreach (var mb in other.GetComponents<MonoBehaviour>()) if (mb.Awoken) Lifecycle.Send(mb, message, trigger);
            }
            Touching.Clear();
            Touching.UnionWith(now);
        }
    }
}
