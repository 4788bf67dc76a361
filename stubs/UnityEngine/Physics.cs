// Part of the engine stand-in, a plain stand-in for the Unity engine (not Unity's code).
// Physics is data: Rigidbody, colliders, WheelCollider and joints hold what the code, the host or a test
// sets; Collision/ContactPoint have stand-in-only constructors for the host to deliver (Host.DeliverCollision).
// Physics.Raycast tests a ray against enabled colliders' world bounds. No simulation, no forces over time.
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyInterpolation
    {
        None, Interpolate, Extrapolate
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 centerOfMass { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        /// <summary>
        /// Setting this moves the transform at once. In Unity, setting Rigidbody.position reaches
        /// the transform only after the next physics step.
        /// </summary>
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => transform.TransformBounds(center, size);
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds => Sphere(transform, center, radius);

        internal static Bounds Sphere(Transform t, Vector3 center, float radius)
        {
            var s = t.lossyScale;
            return new Bounds(t.TransformPoint(center), Vector3.one * (2f * radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)))));
        }
    }

    public sealed class MeshCollider : Collider
    {
        public bool convex { get; set; }
        public Mesh sharedMesh { get; set; }
        public override Bounds bounds => sharedMesh == null ? base.bounds : transform.TransformBounds(sharedMesh.bounds.center, sharedMesh.bounds.size);
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip { get; set; }
        public float asymptoteSlip { get; set; }
    }

    public struct WheelHit
    {
        public float sidewaysSlip { get; set; }
    }

    public sealed class WheelCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        public WheelFrictionCurve sidewaysFriction { get; set; } = new WheelFrictionCurve { extremumSlip = 0.2f, asymptoteSlip = 0.5f };

        // Read-only in Unity; settable here so the host or a test can say what the simulation would.
        public float rpm { get; set; }
        public bool isGrounded { get; set; }
        public WheelHit GroundHit { get; set; }

        public override Bounds bounds => SphereCollider.Sphere(transform, Vector3.zero, radius);

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = GroundHit;
            return isGrounded;
        }
    }

    public struct JointLimits
    {
        public float min { get; set; }
        public float max { get; set; }
        public float bounciness { get; set; }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public float breakForce { get; set; } = Mathf.Infinity;
        public float breakTorque { get; set; } = Mathf.Infinity;
        public Vector3 anchor { get; set; }
        public Vector3 axis { get; set; } = Vector3.right;
    }

    public sealed class HingeJoint : Joint
    {
        public JointLimits limits { get; set; }
        public bool useLimits { get; set; }
    }

    public sealed class FixedJoint : Joint
    {
    }

    public sealed class ConfigurableJoint : Joint
    {
    }

    // Unity builds these itself; the stand-in-only constructors let the host or a test build them.
    public struct ContactPoint
    {
        public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
        {
            this.point = point;
            this.normal = normal;
            this.thisCollider = thisCollider;
            this.otherCollider = otherCollider;
        }

        public Vector3 point { get; }
        public Vector3 normal { get; }
        public Collider thisCollider { get; }
        public Collider otherCollider { get; }
    }

    public class Collision
    {
        // collider: the other object's collider; rigidbody, gameObject and transform follow from it as in Unity.
        public Collision(Collider collider, Vector3 relativeVelocity, params ContactPoint[] contacts)
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
            this.contacts = contacts;
        }

        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; }
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
        public GameObject gameObject => transform.gameObject;
    }

    /// <summary>
    /// Only collider is ever filled in. Unity's RaycastHit also carries point, normal and distance.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        // Nearest enabled collider on a live object whose world bounds the ray enters within maxDistance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            var best = maxDistance;
            // Hits are compared by where the ray enters each collider's axis-aligned world bounds,
            // not by its shape. Because the test is d <= best, a later collider at the same
            // distance replaces an earlier one.
            foreach (var c in Host.objects.Where(go => Host.Live(go) && (layerMask & 1 << go.layer) != 0).SelectMany(go => go.components.OfType<Collider>()))
                if (c.enabled && c.bounds.IntersectRay(ray, out var d) && d >= 0f && d <= best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = c };
                }
            return hitInfo.collider != null;
        }
    }
}
