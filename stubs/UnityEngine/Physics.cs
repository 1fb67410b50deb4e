// Engine stand-in: the physics step and queries. Each fixed step moves the bodies, pushes dynamic
// bodies out of solid colliders and sends the trigger and collision messages; Raycast and BoxCast
// test against the colliders' boxes and spheres.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// In this stub the struct carries only the collider. Unity's RaycastHit also reports the hit
    /// point, normal and distance.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    /// <summary>What a script is told about the other side of a contact.</summary>
    public class Collision
    {
        /// <summary>
        /// This stub's Collision keeps only the other collider and an object, and exposes only the
        /// object and its transform. Unity's Collision also reports the contact points, relative
        /// velocity and impulse.
        /// </summary>
        readonly Collider other;
        readonly GameObject obj;

        internal Collision(Collider other, GameObject fallback)
        {
            this.other = other;
            Rigidbody body = other == null ? null : other.attachedRigidbody;
            obj = body != null ? body.gameObject : other != null ? other.gameObject : fallback;
        }

        /// <summary>The other body's object, or the other collider's when it has no body (as the engine does).</summary>
        public GameObject gameObject { get { return obj; } }
        public Transform transform { get { return obj == null ? null : obj.transform; } }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~4;
        const float Touching = 1E-3f;
        static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

        class Contact
        {
            public Collider a, b;
            public bool trigger;
            public Vector3 normal;  // from b towards a
            public float depth;
        }

        /// <summary>
        /// In this stub gravity is fixed and read-only. Unity's Physics.gravity has the same
        /// default but can be set.
        /// </summary>
        public static Vector3 gravity { get { return new Vector3(0f, -9.81f, 0f); } }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(origin, Vector3.zero, direction, maxDistance, DefaultRaycastLayers, out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Cast(origin, Vector3.zero, direction, maxDistance, layerMask, out hit);
        }

        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Cast(center, Collider.Turned(orientation, Collider.Abs(halfExtents)), direction, maxDistance, layerMask, out hit);
        }

        /// <summary>Sweeps a box of half size h (a point when zero) and finds the nearest collider on the
        /// layers of the mask; colliders the sweep starts inside are not reported, as in the engine.</summary>
        static bool Cast(Vector3 origin, Vector3 h, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hit)
        {
            hit = new RaycastHit();
            if (direction.sqrMagnitude < 1E-12f) return false;
            Vector3 d = direction.normalized;
            float best = float.MaxValue;
            foreach (Collider col in Collider.all.ToList())
            {
                if (!col.Live || (layerMask & (1 << col.gameObject.layer)) == 0) continue;
                Vector3 c, half;
                float r;
                col.Shape(out c, out half, out r);
                float t = r >= 0f && h == Vector3.zero ? RaySphere(origin, d, c, r) : RayBox(origin, d, c, half + h);
                if (t < 0f || t > maxDistance || t >= best) continue;
                best = t;
                hit.collider = col;
            }
            return hit.collider != null;
        }

        static float RaySphere(Vector3 o, Vector3 d, Vector3 c, float r)
        {
            Vector3 oc = o - c;
            float b = Vector3.Dot(oc, d), cc = Vector3.Dot(oc, oc) - r * r;
            if (cc <= 0f) return -1f;
            float disc = b * b - cc;
            if (disc < 0f) return -1f;
            return -b - Mathf.Sqrt(disc);
        }

        static float RayBox(Vector3 o, Vector3 d, Vector3 c, Vector3 h)
        {
            float tMin = 0f, tMax = float.MaxValue;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                float oi = Axis(o, i), di = Axis(d, i), lo = Axis(c, i) - Axis(h, i), hi = Axis(c, i) + Axis(h, i);
                if (oi < lo || oi > hi) inside = false;
                if (Mathf.Abs(di) < 1E-9f)
                {
                    if (oi < lo || oi > hi) return -1f;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
                tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
            }
            return inside || tMin > tMax ? -1f : tMin;
        }

        static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        static Vector3 Unit(int i) { return i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward; }

        // ---- the step -------------------------------------------------------------------------

        internal static void Clear()
        {
            Rigidbody.all.Clear();
            Collider.all.Clear();
            contacts.Clear();
        }

        internal static void Simulate()
        {
            Rigidbody.all.RemoveAll(b => b.destroyed);
            Collider.all.RemoveAll(c => c.destroyed);
            foreach (Rigidbody rb in Rigidbody.all.ToList())
                if (!rb.isKinematic && rb.gameObject.activeInHierarchy) rb.Step(Time.fixedDeltaTime);

            List<Part> live = Collider.all.Where(c => c.Live).Select(c => new Part(c)).ToList();
            var now = new Dictionary<long, Contact>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Contact c = Touch(live[i], live[j]);
                    if (c != null) now[Key(c.a, c.b)] = c;
                }
            foreach (Contact c in now.Values)
                if (!c.trigger && c.depth > 0f) Separate(c);

            Dictionary<long, Contact> before = contacts;
            contacts = now;
            foreach (var p in now) Notify(p.Value, before.ContainsKey(p.Key) ? "Stay" : "Enter");
            foreach (var p in before)
                if (!now.ContainsKey(p.Key) && p.Value.a.Live && p.Value.b.Live) Notify(p.Value, "Exit");
        }

        static long Key(Collider a, Collider b) { return ((long)a.instanceId << 32) | (uint)b.instanceId; }

        /// <summary>A live collider with its body and world shape, taken once a step.</summary>
        class Part
        {
            public Collider c;
            public Rigidbody body;
            public Vector3 center, half;
            public float radius;

            public Part(Collider c)
            {
                this.c = c;
                body = c.attachedRigidbody;
                c.Shape(out center, out half, out radius);
            }
        }

        /// <summary>The contact of two colliders, or null when they do not touch or the engine would
        /// not report them (no body, the same body, or a solid pair without a dynamic body).</summary>
        static Contact Touch(Part pa, Part pb)
        {
            for (int i = 0; i < 3; i++)
                if (Mathf.Abs(Axis(pa.center, i) - Axis(pb.center, i)) > Axis(pa.half, i) + Axis(pb.half, i) + Touching) return null;
            Collider a = pa.c, b = pb.c;
            if (pa.body == pb.body) return null;
            bool trigger = a.isTrigger || b.isTrigger;
            if (!trigger && !Dynamic(pa.body) && !Dynamic(pb.body)) return null;
            Vector3 ca = pa.center, ha = pa.half, cb = pb.center, hb = pb.half;
            float sa = pa.radius, sb = pb.radius;
            Contact c = new Contact { a = a, b = b, trigger = trigger };
            if (sa >= 0f && sb >= 0f)
            {
                Vector3 d = ca - cb;
                float m = d.magnitude;
                c.depth = sa + sb - m;
                c.normal = m > 1E-6f ? d / m : Vector3.up;
            }
            else if (sa >= 0f || sb >= 0f)
            {
                bool aSphere = sa >= 0f;
                Vector3 sc = aSphere ? ca : cb, bc = aSphere ? cb : ca, bh = aSphere ? hb : ha;
                Vector3 q = Collider.Clamp(sc, bc, bh);
                Vector3 d = sc - q;
                float m = d.magnitude;
                if (m > 1E-6f)
                {
                    c.depth = (aSphere ? sa : sb) - m;
                    c.normal = aSphere ? d / m : -d / m;
                }
                else BoxBox(c, ca, ha, cb, hb);
            }
            else BoxBox(c, ca, ha, cb, hb);
            return c.depth > -Touching ? c : null;
        }

        static void BoxBox(Contact c, Vector3 ca, Vector3 ha, Vector3 cb, Vector3 hb)
        {
            c.depth = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float diff = Axis(ca, i) - Axis(cb, i);
                float o = Axis(ha, i) + Axis(hb, i) - Mathf.Abs(diff);
                if (o >= c.depth) continue;
                c.depth = o;
                c.normal = Unit(i) * (diff < 0f ? -1f : 1f);
            }
        }

        static bool Dynamic(Rigidbody r) { return r != null && !r.isKinematic; }

        /// <summary>Pushes the dynamic bodies of a solid contact apart and stops their motion into each other.</summary>
        static void Separate(Contact c)
        {
            Rigidbody ra = c.a.attachedRigidbody, rb = c.b.attachedRigidbody;
            bool da = Dynamic(ra), db = Dynamic(rb);
            float share = da && db ? 0.5f : 1f;
            if (da) Push(ra, c.normal, c.depth * share);
            if (db) Push(rb, -c.normal, c.depth * share);
        }

        /// <summary>
        /// This cancels only the velocity along the contact normal, so no friction slows motion
        /// along the surface. In Unity, the colliders' physic materials apply friction, which the
        /// default material has.
        /// </summary>
        static void Push(Rigidbody body, Vector3 n, float depth)
        {
            body.transform.position += body.Free(n * depth, 2);
            float into = Vector3.Dot(body.velocity, n);
            if (into < 0f) body.velocity -= n * into;
        }

        static void Notify(Contact c, string phase)
        {
            if (c.trigger)
            {
                Deliver(c.a, "OnTrigger" + phase, c.b);
                Deliver(c.b, "OnTrigger" + phase, c.a);
            }
            else
            {
                Deliver(c.a, "OnCollision" + phase, new Collision(c.b, null));
                Deliver(c.b, "OnCollision" + phase, new Collision(c.a, null));
            }
        }

        /// <summary>Sends the message to the collider's object and, when the collider sits on a child,
        /// to its body's object too.</summary>
        static void Deliver(Collider self, string message, object arg)
        {
            GameObject go = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            if (go.activeInHierarchy) EngineHost.Send(go, message, arg);
            if (body != null && body.gameObject != go && body.gameObject.activeInHierarchy) EngineHost.Send(body.gameObject, message, arg);
        }
    }
}
