// Part of the engine stand-in, a plain stand-in for the Unity engine (not Unity's code).
// Physics is data: Rigidbody, colliders, WheelCollider and joints hold what the code, the host or a test
// sets; Collision/ContactPoint have stand-in-only constructors for the host to deliver (Host.DeliverCollision).
// Physics.Raycast tests a ray against enabled colliders' world bounds. No simulation, no forces over time.
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5
    }

    public enum RigidbodyInterpolation
    {
        None, Interpolate, Extrapolate
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 centerOfMass { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        // Applied to velocity at once (a force as if over one fixed step).
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            var step = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1f;
            velocity += force * step / (mode == ForceMode.Force || mode == ForceMode.Impulse ? mass : 1f);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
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
        public float extremumValue { get; set; }
        public float asymptoteSlip { get; set; }
        public float asymptoteValue { get; set; }
        public float stiffness { get; set; }
    }

    public struct WheelHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float force { get; set; }
        public float forwardSlip { get; set; }
        public float sidewaysSlip { get; set; }
    }

    public sealed class WheelCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        public WheelFrictionCurve forwardFriction { get; set; } = new WheelFrictionCurve { extremumSlip = 0.4f, extremumValue = 1f, asymptoteSlip = 0.8f, asymptoteValue = 0.5f, stiffness = 1f };
        public WheelFrictionCurve sidewaysFriction { get; set; } = new WheelFrictionCurve { extremumSlip = 0.2f, extremumValue = 1f, asymptoteSlip = 0.5f, asymptoteValue = 0.75f, stiffness = 1f };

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

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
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

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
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
            foreach (var c in Host.objects.Where(go => Host.Live(go) && (layerMask & 1 << go.layer) != 0).SelectMany(go => go.components.OfType<Collider>()))
                if (c.enabled && c.bounds.IntersectRay(ray, out var d) && d >= 0f && d <= best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d };
                }
            return hitInfo.collider != null;
        }
    }
}
