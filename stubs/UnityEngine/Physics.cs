// Stand-in for the Unity engine's physics (not the real UnityEngine): ray casts against collider
// boxes, and the least of a simulation: each frame a body that is not kinematic falls under
// gravity and moves by its velocity, and comes to rest on top of the first non-trigger collider
// below it, with OnCollisionEnter. No bounce, friction, rotation or side collisions.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }
    public enum CollisionDetectionMode { Discrete, ContinuousDynamic }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public static class Physics
    {
        /// <summary>Every layer but Ignore Raycast (2).</summary>
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>The nearest enabled collider whose box the ray enters within maxDistance, on a
        /// layer in layerMask. A box that holds the origin is not hit, as in Unity.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, out hitInfo, maxDistance, c => (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, Func<Collider, bool> counts)
        {
            hitInfo = new RaycastHit { distance = Mathf.Infinity };
            Vector3 d = direction.normalized;
            foreach (GameObject go in Host.Live())
            {
                foreach (Collider c in go.components.OfType<Collider>().ToList())
                {
                    if (c == null || !c.enabled || !counts(c)) continue;
                    Bounds b = c.bounds;
                    float near = float.NegativeInfinity, far = float.PositiveInfinity;
                    bool miss = false;
                    for (int axis = 0; axis < 3 && !miss; axis++)
                    {
                        float o = Axis(origin, axis), dir = Axis(d, axis), lo = Axis(b.min, axis), hi = Axis(b.max, axis);
                        if (System.Math.Abs(dir) < 1e-8f) { miss = o < lo || o > hi; continue; }
                        float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
                        if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                        if (t1 > near) near = t1;
                        if (t2 < far) far = t2;
                        miss = near > far;
                    }
                    if (miss || near < 0 || near > maxDistance || near >= hitInfo.distance) continue;
                    hitInfo = new RaycastHit { point = origin + d * near, distance = near, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

        /// <summary>One step for every body that is not kinematic. A body whose box would pass the
        /// top of a non-trigger collider below it (a ray down from the box's middle, not counting the
        /// body's own colliders) rests on it; OnCollisionEnter goes to its behaviours when it comes
        /// to rest on a collider it was not resting on the step before.</summary>
        internal static void Simulate(float deltaTime)
        {
            foreach (Rigidbody body in Host.Live().SelectMany(go => go.components).OfType<Rigidbody>().ToList())
            {
                if (body.isKinematic) { body.restingOn = null; continue; }
                if (body.useGravity) body.velocity += new Vector3(0, -9.81f, 0) * deltaTime;
                Vector3 step = body.velocity * deltaTime;
                Collider own = body.GetComponent<Collider>();
                Bounds box = own != null ? own.bounds : new Bounds();
                if (own != null && step.y < 0 && Cast(box.center, Vector3.down, out RaycastHit below, box.extents.y - step.y, c => !c.isTrigger && !Owns(body.transform, c.transform)))
                {
                    body.transform.position += new Vector3(0, below.point.y - box.min.y, 0);
                    Vector3 impact = body.velocity;
                    body.velocity = Vector3.zero;
                    if (body.restingOn == below.collider) continue;
                    body.restingOn = below.collider;
                    foreach (MonoBehaviour b in body.gameObject.components.OfType<MonoBehaviour>().ToList()) Host.Call(b, "OnCollisionEnter", new Collision(impact));
                    continue;
                }
                body.transform.position += step;
                body.restingOn = null;
            }
        }

        static bool Owns(Transform root, Transform t)
        {
            for (; t != null; t = t.parent) if (t == root) return true;
            return false;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.one); } }

        /// <summary>The box in world space around the transform's position, scaled by its
        /// localScale; rotation is not applied.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox;
                return new Bounds(transform.position + Vector3.Scale(local.center, transform.localScale), Vector3.Scale(local.size, transform.localScale));
            }
        }

        public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }

        internal Bounds RendererBox()
        {
            Renderer r = GetComponent<Renderer>();
            return r != null ? r.localBounds : new Bounds(Vector3.zero, Vector3.one);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalBox { get { return new Bounds(center, size); } }

        /// <summary>A box added to an object is fitted to its renderer, as in Unity.</summary>
        internal override void Added()
        {
            Bounds fit = RendererBox();
            center = fit.center;
            size = fit.size;
        }
    }

    /// <summary>Here a mesh collider is the box of its object's renderer.</summary>
    public class MeshCollider : Collider
    {
        internal override Bounds LocalBox { get { return RendererBox(); } }
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool isKinematic;
        public bool useGravity = true;
        public CollisionDetectionMode collisionDetectionMode;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        internal Collider restingOn;

        /// <summary>An impulse changes the velocity at once; a force, over this frame.</summary>
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) velocity += transform.rotation * force * Scale(mode);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) angularVelocity += transform.rotation * torque * Scale(mode);
        }

        float Scale(ForceMode mode) { return (mode == ForceMode.Impulse ? 1 : Time.deltaTime) / mass; }
    }

    /// <summary>What OnCollisionEnter receives: the body's velocity at the impact.</summary>
    public class Collision
    {
        public Vector3 relativeVelocity;
        public Collision(Vector3 relativeVelocity) { this.relativeVelocity = relativeVelocity; }
    }
}
