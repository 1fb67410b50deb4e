// Engine stand-in: rigid bodies and colliders. Colliders are boxes (the axis-aligned bounds of the
// turned box) and spheres in world space; Physics moves the bodies and reports their contacts.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezePosition = 14,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum RigidbodyInterpolation
    {
        None = 0,
        Interpolate = 1
    }

    public enum CollisionDetectionMode
    {
        Discrete = 0,
        Continuous = 1
    }

    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> all = new List<Rigidbody>();
        internal Vector3 angularVelocity;

        public Rigidbody() { all.Add(this); }

        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        /// <summary>
        /// The move is applied at once here, whereas Unity applies MovePosition and MoveRotation at
        /// the next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion r) { transform.rotation = r; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // Velocity changes at once here; in Unity, forces are gathered and take effect at the
            // next physics step, so velocity read right after this call is still unchanged.
            if (!isKinematic) velocity += Change(force, mode);
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.rotation * force, mode);
        }

        /// <summary>Spins the body; plain: unit inertia per mass, capped at the engine's 7 rad/s.</summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            angularVelocity += Change(torque, mode);
            if (angularVelocity.magnitude > 7f) angularVelocity = angularVelocity.normalized * 7f;
        }

        Vector3 Change(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return f * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f / mass;
                default: return f;
            }
        }

        /// <summary>One fixed step: gravity, then the move by the velocity, honouring the constraints.</summary>
        internal void Step(float dt)
        {
            if (useGravity) velocity += Physics.gravity * dt;
            velocity = Free(velocity, 2);
            transform.position += velocity * dt;
            angularVelocity = Free(angularVelocity, 16);
            float w = angularVelocity.magnitude;
            if (w > 1E-6f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
        }

        /// <summary>The vector without the components the constraints freeze (bits from `first` on: x, y, z).</summary>
        internal Vector3 Free(Vector3 v, int first)
        {
            int c = (int)constraints;
            if ((c & first) != 0) v.x = 0f;
            if ((c & first * 2) != 0) v.y = 0f;
            if ((c & first * 4) != 0) v.z = 0f;
            return v;
        }
    }

    public abstract class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();

        protected Collider() { all.Add(this); }

        /// <summary>
        /// Fixed at true with no setter in this stub, unlike Unity, where a collider can be
        /// switched off.
        /// </summary>
        public bool enabled { get; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The body this collider moves with: on its own object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }

        /// <summary>The world shape: its centre, the half size of its axis-aligned box, and the radius
        /// (negative for a box).</summary>
        internal abstract void Shape(out Vector3 center, out Vector3 half, out float radius);

        public Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 c, h;
            float r;
            Shape(out c, out h, out r);
            // A turned box answers with a point on its axis-aligned bounds, which can lie off the
            // box itself, unlike Unity, which uses the turned box.
            if (r < 0f) return Clamp(p, c, h);
            Vector3 d = p - c;
            return d.magnitude <= r ? p : c + d.normalized * r;
        }

        internal static Vector3 Clamp(Vector3 p, Vector3 c, Vector3 h)
        {
            return new Vector3(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y), Mathf.Clamp(p.z, c.z - h.z, c.z + h.z));
        }

        /// <summary>Half size of the axis-aligned box around a box of half size h turned by q.</summary>
        internal static Vector3 Turned(Quaternion q, Vector3 h)
        {
            return Abs(q * Vector3.right) * h.x + Abs(q * Vector3.up) * h.y + Abs(q * Vector3.forward) * h.z;
        }

        internal static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
    }

    public class BoxCollider : Collider
    {
        /// <summary>
        /// With no setter, the centre stays at zero, unlike Unity, where it can be set; the same
        /// holds for the sphere's centre.
        /// </summary>
        public Vector3 center { get; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override void Shape(out Vector3 c, out Vector3 half, out float radius)
        {
            c = transform.TransformPoint(center);
            half = Turned(transform.rotation, Abs(Vector3.Scale(transform.lossyScale, size)) / 2f);
            radius = -1f;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; }
        public float radius { get; set; } = 0.5f;

        internal override void Shape(out Vector3 c, out Vector3 half, out float r)
        {
            Vector3 s = Abs(transform.lossyScale);
            c = transform.TransformPoint(center);
            r = radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z));
            half = new Vector3(r, r, r);
        }
    }
}
