// Stand-in of the Unity engine: plain physics (rigidbody motion, colliders as world bounds, trigger and collision messages, raycasts).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
    }

    public partial class Rigidbody : Component
    {
        Vector3 accel, angularAccel;
        bool sleeping;
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
        }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            WakeUp();
            switch (mode)
            {
                case ForceMode.Force: accel += force / mass; break;
                case ForceMode.Acceleration: accel += force; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
        public void AddTorque(Vector3 torque) => AddTorque(torque, ForceMode.Force);
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            WakeUp();
            switch (mode)
            {
                // Torque is divided by mass here; Unity divides by the body's inertia tensor, so
                // turning rates differ from the engine for the same torque.
                case ForceMode.Force: angularAccel += torque / mass; break;
                case ForceMode.Acceleration: angularAccel += torque; break;
                case ForceMode.Impulse: angularVelocity += torque / mass; break;
                default: angularVelocity += torque; break;
            }
        }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.TransformDirection(torque), mode);
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 d = position - explosionPosition;
            float dist = d.magnitude;
            if (dist < explosionRadius) AddForce(d.normalized * explosionForce * (1 - dist / explosionRadius));
        }
        /// <summary>
        /// Bodies here sleep only when Sleep is called; Unity also puts a body to sleep on its own
        /// once its energy drops below the sleep threshold.
        /// </summary>
        public void Sleep() { sleeping = true; velocity = angularVelocity = Vector3.zero; }
        public void WakeUp() => sleeping = false;

        internal void Integrate(float dt)
        {
            Vector3 a = accel, aa = angularAccel;
            accel = angularAccel = Vector3.zero;
            if (isKinematic || sleeping) return;
            Vector3 v = (velocity + (a + (useGravity ? Physics.gravity : Vector3.zero)) * dt) * Mathf.Clamp01(1 - drag * dt);
            Vector3 w = Vector3.ClampMagnitude((angularVelocity + aa * dt) * Mathf.Clamp01(1 - angularDrag * dt), maxAngularVelocity);
            var c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
            velocity = v;
            angularVelocity = w;
            transform.position += v * dt;
            if (w != Vector3.zero) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
        }
    }

    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Vector3 center { get; set; }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
        /// <summary>World bounds; a sphere-like collider also answers Sphere.</summary>
        public virtual Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.zero);
        internal virtual bool Sphere(out Vector3 c, out float r) { c = Vector3.zero; r = 0; return false; }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!Physics.Hit(this, ray, out float d, out Vector3 n) || d > maxDistance) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = this };
            return true;
        }

        internal bool Overlaps(Collider o)
        {
            bool sa = Sphere(out Vector3 ca, out float ra), sb = o.Sphere(out Vector3 cb, out float rb);
            if (sa && sb) return Vector3.Distance(ca, cb) <= ra + rb;
            if (sa) return Vector3.Distance(ca, o.bounds.ClosestPoint(ca)) <= ra;
            if (sb) return Vector3.Distance(cb, bounds.ClosestPoint(cb)) <= rb;
            // Two boxes are tested by their world-aligned bounds, so rotated boxes can report
            // overlap where Unity, which tests the oriented shapes, would not.
            return bounds.Intersects(o.bounds);
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f,
                        new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
    }

    public partial class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        internal override bool Sphere(out Vector3 c, out float r)
        {
            Vector3 s = transform.lossyScale;
            c = transform.TransformPoint(center);
            r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return true;
        }
        public override Bounds bounds { get { Sphere(out Vector3 c, out float r); return new Bounds(c, Vector3.one * 2 * r); } }
    }

    public partial class WheelCollider : SphereCollider
    {
        public float motorTorque { get; set; }
        public float steerAngle { get; set; }
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation * Quaternion.AngleAxis(steerAngle, Vector3.up);
        }
    }

    public partial struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public partial class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public partial struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider?.attachedRigidbody;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider?.transform;
    }

    public static partial class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static readonly Dictionary<Tuple<Collider, Collider>, bool> contacts = new Dictionary<Tuple<Collider, Collider>, bool>();
        static readonly HashSet<Tuple<Collider, Collider>> ignored = new HashSet<Tuple<Collider, Collider>>();

        static Tuple<Collider, Collider> Key(Collider a, Collider b) =>
            a.GetInstanceID() < b.GetInstanceID() ? Tuple.Create(a, b) : Tuple.Create(b, a);

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore) ignored.Add(Key(collider1, collider2)); else ignored.Remove(Key(collider1, collider2));
        }

        internal static void Reset()
        {
            contacts.Clear();
            ignored.Clear();
            gravity = new Vector3(0, -9.81f, 0);
        }

        static IEnumerable<T> Live<T>() where T : Component =>
            Host.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed);

        static bool Alive(Collider c) => c && c.enabled && c.gameObject.activeInHierarchy;

        /// <summary>One fixed step: moves the bodies, then sends the messages of pairs that begin, stay or end overlapping.</summary>
        internal static void Step(float dt)
        {
            // Bodies move with no contact response: overlapping colliders only get messages and
            // are never pushed apart, unlike Unity, where non-trigger colliders block each other.
            foreach (Rigidbody rb in Live<Rigidbody>().ToList()) rb.Integrate(dt);
            var cols = Live<Collider>().Where(c => c.enabled).ToList();
            var now = new Dictionary<Tuple<Collider, Collider>, bool>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb) || ignored.Contains(Key(a, b)) || !a.Overlaps(b)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic))) continue;
                    now[Key(a, b)] = trigger;
                }
            var old = contacts.ToList();
            contacts.Clear();
            foreach (var p in now) contacts[p.Key] = p.Value;
            foreach (var p in now)
            {
                bool stays = old.Any(o => o.Key.Equals(p.Key));
                // Collision pairs get only Enter and Exit here; Unity also sends OnCollisionStay
                // on every step the contact lasts.
                if (p.Value) Pair(p.Key, stays ? "OnTriggerStay" : "OnTriggerEnter", true);
                else if (!stays) Pair(p.Key, "OnCollisionEnter", false);
            }
            foreach (var o in old)
                if (!now.ContainsKey(o.Key) && Alive(o.Key.Item1) && Alive(o.Key.Item2))
                    Pair(o.Key, o.Value ? "OnTriggerExit" : "OnCollisionExit", o.Value);
        }

        static void Pair(Tuple<Collider, Collider> key, string message, bool trigger)
        {
            Send(key.Item1, key.Item2, message, trigger);
            Send(key.Item2, key.Item1, message, trigger);
        }

        static void Send(Collider self, Collider other, string message, bool trigger)
        {
            if (!self || !other) return;
            object arg = other;
            if (!trigger)
            {
                Bounds a = self.bounds, b = other.bounds;
                Vector3 d = a.center - b.center, overlap = Vector3.Min(a.max, b.max) - Vector3.Max(a.min, b.min);
                int axis = overlap.x < overlap.y ? (overlap.x < overlap.z ? 0 : 2) : (overlap.y < overlap.z ? 1 : 2);
                var normal = Vector3.zero;
                normal[axis] = d[axis] < 0 ? -1 : 1;
                Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
                arg = new Collision
                {
                    collider = other,
                    relativeVelocity = (ro != null ? ro.velocity : Vector3.zero) - (rs != null ? rs.velocity : Vector3.zero),
                    contacts = new[] { new ContactPoint { point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) * 0.5f, normal = normal, thisCollider = self, otherCollider = other } }
                };
            }
            var receivers = new List<GameObject> { self.gameObject };
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) receivers.Add(body.gameObject);
            foreach (GameObject g in receivers)
                foreach (MonoBehaviour m in g.GetComponents<MonoBehaviour>())
                    Host.Call(m, message, arg);
        }

        /// <summary>Distance along the ray to the collider's surface, when the ray starts outside it.</summary>
        internal static bool Hit(Collider c, Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            if (c.Sphere(out Vector3 sc, out float r))
            {
                Vector3 oc = ray.origin - sc;
                float bq = Vector3.Dot(oc, ray.direction), cq = oc.sqrMagnitude - r * r, disc = bq * bq - cq;
                if (cq < 0 || disc < 0) return false;
                distance = -bq - (float)Math.Sqrt(disc);
                normal = (ray.GetPoint(distance) - sc).normalized;
                return distance >= 0;
            }
            Bounds b = c.bounds;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int hitAxis = -1;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], dir = ray.direction[i];
                if (Math.Abs(dir) < 1e-8f)
                {
                    if (o < b.min[i] || o > b.max[i]) return false;
                    continue;
                }
                float t1 = (b.min[i] - o) / dir, t2 = (b.max[i] - o) / dir;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > tmin) { tmin = t1; hitAxis = i; }
                tmax = Math.Min(tmax, t2);
            }
            if (tmin > tmax || tmin < 0 || hitAxis < 0) return false;
            distance = tmin;
            normal[hitAxis] = ray.direction[hitAxis] > 0 ? -1 : 1;
            return true;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool any = false;
            foreach (Collider c in Live<Collider>().Where(x => x.enabled && (layerMask & (1 << x.gameObject.layer)) != 0))
                if (c.Raycast(ray, out RaycastHit h, maxDistance) && (!any || h.distance < hitInfo.distance))
                {
                    hitInfo = h;
                    any = true;
                }
            return any;
        }
    }
}
