// Stand-in for UnityEngine's physics: colliders as bounds, raycasts/overlaps, trigger and collision contacts, Rigidbody velocity, CharacterController, LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }
    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2, ContinuousSpeculative = 3 }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    // The project's layer names, in Unity's fixed numbering (0-7 built in, 8-31 user layers).
    public struct LayerMask
    {
        private static readonly string[] s_Names = BuildNames();

        private static string[] BuildNames()
        {
            var n = new string[32];
            n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
            n[8] = "Player"; n[9] = "Neutral"; n[10] = "Unit"; n[11] = "ActionSphere"; n[12] = "LocalPlayer"; n[13] = "RemotePlayer";
            n[14] = "PlayerObstacle"; n[15] = "Terrain"; n[16] = "Unit_Ally"; n[17] = "Unit_Enemy"; n[18] = "Parallel"; n[19] = "ParallelWorld";
            for (int i = 0; i < 10; i++) n[20 + i] = "Player_" + i;
            return n;
        }

        private int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName) => Array.IndexOf(s_Names, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_Names[layer] ?? string.Empty : string.Empty;
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }

    public class PhysicMaterial : Object
    {
        internal PhysicMaterial() { }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => m_Collider;
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
        public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        internal Collider m_Collider;
        internal ContactPoint[] m_Contacts;
        public Collider collider => m_Collider;
        public GameObject gameObject => m_Collider != null ? m_Collider.gameObject : null;
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
        public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts => m_Contacts;
    }

    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private PhysicMaterial m_Material;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public PhysicMaterial material { get => m_Material; set => m_Material = value; }
        /// <summary>
        /// Both properties share one field here; Unity's material getter instead makes and returns
        /// a copy of the shared material for this collider.
        /// </summary>
        public PhysicMaterial sharedMaterial { get => m_Material; set => m_Material = value; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                {
                    var rb = t.m_GameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal bool Live => !m_Destroyed && m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;

        internal override void OnAdded()
        {
            if (!m_GameObject.m_IsAsset) World.colliders.Add(this);
        }

        // World-space axis-aligned bounds of the shape.
        public virtual Bounds bounds
        {
            get
            {
                Transform t = transform;
                // A collider with no shape of its own has zero-size bounds at its transform's
                // position in this stub, so queries and contacts treat it as a point.
                return new Bounds(t.position, Vector3.zero);
            }
        }

        internal static Bounds LocalBoxToWorld(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            Vector3 first = t.TransformPoint(center - e);
            var b = new Bounds(first, Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                var corner = new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
                b.Encapsulate(t.TransformPoint(center + corner));
            }
            return b;
        }

        internal virtual float SqrDistance(Vector3 p) => bounds.SqrDistance(p);

        /// <summary>
        /// Rays are tested against the world axis-aligned bounds, not the exact shape. A rotated
        /// box, a capsule or a mesh therefore hits where Unity's exact shapes would not.
        /// </summary>
        internal virtual bool RaycastShape(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Bounds b = bounds;
            if (!b.IntersectRay(ray, out float d) || d > maxDistance) return false;
            Vector3 p = ray.GetPoint(d);
            Vector3 local = p - b.center, ext = b.extents;
            Vector3 n = Vector3.zero;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float gap = Math.Abs(Math.Abs(local[i]) - ext[i]);
                if (gap < best) { best = gap; n = Vector3.zero; n[i] = Math.Sign(local[i]) >= 0 ? 1f : -1f; }
            }
            if (d == 0f) n = -ray.direction;
            hit = new RaycastHit { m_Collider = this, point = p, normal = n, distance = d };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private Vector3 m_Size = Vector3.one;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
        public override Bounds bounds => LocalBoxToWorld(transform, m_Center, m_Size);
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private float m_Radius = 0.5f;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }

        internal Vector3 WorldCenter => transform.TransformPoint(m_Center);
        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return m_Radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
        public override Bounds bounds { get { float r = WorldRadius; return new Bounds(WorldCenter, new Vector3(r, r, r) * 2f); } }

        internal override float SqrDistance(Vector3 p)
        {
            float d = Math.Max(0f, (p - WorldCenter).magnitude - WorldRadius);
            return d * d;
        }

        internal override bool RaycastShape(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Vector3 c = WorldCenter;
            float r = WorldRadius;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float cc = oc.sqrMagnitude - r * r;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            float sq = (float)Math.Sqrt(disc);
            float t = -b - sq;
            // A ray that starts inside the sphere gets a hit at distance 0 with a normal facing
            // back along the ray. Unity's raycasts skip colliders that contain the ray's origin.
            if (t < 0f) t = cc <= 0f ? 0f : -b + sq;
            if (t < 0f || t > maxDistance) return false;
            Vector3 p = ray.GetPoint(t);
            hit = new RaycastHit { m_Collider = this, point = p, normal = t == 0f ? -ray.direction : (p - c).normalized, distance = t };
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;
        [SerializeField] private int m_Direction = 1;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }
        public float height { get => m_Height; set => m_Height = value; }
        public int direction { get => m_Direction; set => m_Direction = value; }
        public override Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(m_Radius * 2f, m_Radius * 2f, m_Radius * 2f);
                size[m_Direction] = Math.Max(m_Height, m_Radius * 2f);
                return LocalBoxToWorld(transform, m_Center, size);
            }
        }
    }

    public class MeshCollider : Collider
    {
        [SerializeField] private Mesh m_Mesh;
        [SerializeField] private bool m_Convex;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        public bool convex { get => m_Convex; set => m_Convex = value; }
        public override Bounds bounds
        {
            get
            {
                // Without a mesh, or with an empty one, the stub uses a unit box. A Unity mesh
                // collider with no mesh has nothing to hit.
                Bounds local = m_Mesh != null && m_Mesh.bounds.size != Vector3.zero ? m_Mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                return LocalBoxToWorld(transform, local.center, local.size);
            }
        }
    }

    public class CharacterController : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }
        public float height { get => m_Height; set => m_Height = value; }
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        public override Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(m_Radius * 2f, Math.Max(m_Height, m_Radius * 2f), m_Radius * 2f);
                return LocalBoxToWorld(transform, m_Center, size);
            }
        }

        // Moves the transform by the motion; grounded when the move does not go up.
        public CollisionFlags Move(Vector3 motion)
        {
            // Unlike Unity, other colliders never stop the move or slide it along them, and the
            // flags never report Sides or Above.
            transform.position += motion;
            float dt = Time.deltaTime;
            velocity = dt > 0f ? motion / dt : Vector3.zero;
            isGrounded = motion.y <= 0f;
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }

        public bool SimpleMove(Vector3 speed)
        {
            // Unity's SimpleMove applies gravity. Here the vertical part is dropped, so the
            // controller never falls, and it counts as grounded after every call.
            Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime);
            return isGrounded;
        }
    }

    public class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_Drag;
        [SerializeField] private float m_AngularDrag = 0.05f;
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private bool m_IsKinematic;
        [SerializeField] private RigidbodyInterpolation m_Interpolate;
        [SerializeField] private RigidbodyConstraints m_Constraints;
        [SerializeField] private CollisionDetectionMode m_CollisionDetection;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public float mass { get => m_Mass; set => m_Mass = Math.Max(1E-07f, value); }
        public float drag { get => m_Drag; set => m_Drag = value; }
        public float angularDrag { get => m_AngularDrag; set => m_AngularDrag = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public RigidbodyInterpolation interpolation { get => m_Interpolate; set => m_Interpolate = value; }
        public RigidbodyConstraints constraints { get => m_Constraints; set => m_Constraints = value; }
        public CollisionDetectionMode collisionDetectionMode { get => m_CollisionDetection; set => m_CollisionDetection = value; }

        private const float MaxAngularVelocity = 7f;
        private Vector3 m_Force, m_Torque;

        internal override void OnAdded()
        {
            if (!m_GameObject.m_IsAsset) World.bodies.Add(this);
        }

        private Vector3 Change(Vector3 force, ForceMode mode)
        {
            float dt = Time.fixedDeltaTime;
            switch (mode)
            {
                case ForceMode.Force: return force / m_Mass * dt;
                case ForceMode.Acceleration: return force * dt;
                case ForceMode.Impulse: return force / m_Mass;
                default: return force;
            }
        }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        // Forces add up until the physics step applies them, after the scripts' FixedUpdate, as in the engine.
        public void AddForce(Vector3 force, ForceMode mode) { if (!m_IsKinematic) m_Force += Change(force, mode); }
        public void AddRelativeForce(Vector3 force) => AddForce(transform.TransformDirection(force), ForceMode.Force);
        public void AddRelativeForce(Vector3 force, ForceMode mode) => AddForce(transform.TransformDirection(force), mode);
        public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddRelativeForce(new Vector3(x, y, z), mode);
        public void AddTorque(Vector3 torque) => AddTorque(torque, ForceMode.Force);
        public void AddTorque(Vector3 torque, ForceMode mode) { if (!m_IsKinematic) m_Torque += Change(torque, mode); }

        // The push of an explosion: falls off linearly with distance, none beyond the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 d = transform.position - explosionPosition;
            float dist = d.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            Vector3 dir = dist > 1E-05f ? d / dist : Vector3.up;
            // Unity lifts objects by moving the apparent explosion point down by upwardsModifier.
            // This stub adds that amount of up to the direction and renormalizes it.
            dir = (dir + Vector3.up * upwardsModifier).normalized;
            float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            AddForce(dir * explosionForce * falloff, mode);
        }

        /// <summary>
        /// Both moves take effect on the transform at once. Unity applies them to the body during
        /// the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        // One physics step: the forces added since the last one change the velocities, the transform follows velocity and
        // angular velocity (no gravity), drag slows them.
        internal void Step(float dt)
        {
            Vector3 force = m_Force, torque = m_Torque;
            m_Force = m_Torque = Vector3.zero;
            if (m_IsKinematic || m_Destroyed || !m_GameObject.activeInHierarchy) return;
            Vector3 v = velocity + force;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            velocity = v;
            if (v != Vector3.zero) transform.position += v * dt;
            Vector3 w = angularVelocity + torque;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            if (w.magnitude > MaxAngularVelocity) w = w.normalized * MaxAngularVelocity;
            angularVelocity = w;
            if (w != Vector3.zero) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
            if (m_Drag > 0f) velocity *= Math.Max(0f, 1f - m_Drag * dt);
            if (m_AngularDrag > 0f) angularVelocity *= Math.Max(0f, 1f - m_AngularDrag * dt);
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public static bool queriesHitTriggers { get; set; } = true;

        private static bool Accept(Collider c, int mask, QueryTriggerInteraction q)
        {
            if (!c.Live) return false;
            if ((mask & (1 << c.gameObject.layer)) == 0) return false;
            if (c.isTrigger)
            {
                if (q == QueryTriggerInteraction.Ignore) return false;
                if (q == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers) return false;
            }
            return true;
        }

        // ---- raycasts ----
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in World.colliders.ToArray())
                if (Accept(c, layerMask, q) && c.RaycastShape(ray, maxDistance, out RaycastHit h)) hits.Add(h);
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => RaycastAll(new Ray(origin, direction), maxDistance, layerMask, q);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask, q);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray, out _, maxDistance, layerMask, q);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, q);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask, q);
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Linecast(start, end, out _, layerMask, q);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 d = end - start;
            return Raycast(new Ray(start, d), out hitInfo, d.magnitude, layerMask, q);
        }

        // A sphere swept along the ray hits what the ray hits against bounds grown by the radius.
        private static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in World.colliders.ToArray())
            {
                if (!Accept(c, layerMask, q)) continue;
                Bounds b = c.bounds;
                b.Expand(radius * 2f);
                // A sphere that overlaps a collider at its start position hits it at distance 0.
                // Unity's sphere casts skip colliders the sphere already overlaps.
                if (!b.IntersectRay(ray, out float d) || d > maxDistance) continue;
                Vector3 center = ray.GetPoint(d);
                Vector3 p = c.bounds.ClosestPoint(center);
                Vector3 n = (center - p).sqrMagnitude > 1E-10f ? (center - p).normalized : -ray.direction;
                hits.Add(new RaycastHit { m_Collider = c, point = p, normal = n, distance = d });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => SphereCast(new Ray(origin, direction), radius, out hitInfo, maxDistance, layerMask, q);
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = SphereCastAll(ray, radius, maxDistance, layerMask, q);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        // ---- overlaps ----
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var list = new List<Collider>();
            float r2 = radius * radius;
            foreach (var c in World.colliders.ToArray())
                if (Accept(c, layerMask, q) && c.SqrDistance(position) <= r2) list.Add(c);
            return list.ToArray();
        }
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var found = OverlapSphere(position, radius, layerMask, q);
            int n = Math.Min(found.Length, results.Length);
            Array.Copy(found, results, n);
            return n;
        }
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => OverlapSphere(position, radius, layerMask, q).Length > 0;
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            // The orientation argument is ignored: the box is always axis-aligned and is tested
            // against each collider's axis-aligned bounds.
            var box = new Bounds(center, halfExtents * 2f);
            var list = new List<Collider>();
            foreach (var c in World.colliders.ToArray())
                if (Accept(c, layerMask, q) && c.bounds.Intersects(box)) list.Add(c);
            return list.ToArray();
        }

        // ---- contacts, computed each FixedUpdate by bounds overlap ----
        private struct Pair : IEquatable<Pair>
        {
            public Collider a, b;
            public bool Equals(Pair o) => ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b);
            public override bool Equals(object o) => o is Pair p && Equals(p);
            public override int GetHashCode() => a.GetInstanceID() * 397 ^ b.GetInstanceID();
        }
        private static Dictionary<Pair, bool> s_Contacts = new Dictionary<Pair, bool>();
        private static readonly List<Pair> s_Order = new List<Pair>();

        internal static void Reset() { s_Contacts = new Dictionary<Pair, bool>(); s_Order.Clear(); queriesHitTriggers = true; }

        /// <summary>
        /// Bodies are moved but never pushed apart or stopped by what they touch, unlike Unity's
        /// solver. Contacts only produce the trigger and collision messages.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (var rb in World.bodies.ToArray()) rb.Step(dt);

            var live = new List<Collider>();
            foreach (var c in World.colliders) if (c.Live) live.Add(c);
            int n = live.Count;
            var bounds = new Bounds[n];
            var body = new Rigidbody[n];
            var index = new int[n];
            var lo = new Vector3[n];
            var hi = new Vector3[n];
            for (int i = 0; i < n; i++) { bounds[i] = live[i].bounds; lo[i] = bounds[i].min; hi[i] = bounds[i].max; body[i] = live[i].attachedRigidbody; index[i] = i; }
            Array.Sort(index, (x, y) => lo[x].x.CompareTo(lo[y].x));

            var now = new Dictionary<Pair, bool>();
            var order = new List<Pair>();
            for (int ii = 0; ii < n; ii++)
            {
                int i = index[ii];
                float maxX = hi[i].x;
                for (int jj = ii + 1; jj < n; jj++)
                {
                    int j = index[jj];
                    if (lo[j].x > maxX) break;
                    if (lo[j].y > hi[i].y || hi[j].y < lo[i].y || lo[j].z > hi[i].z || hi[j].z < lo[i].z) continue;
                    Collider a = live[i], b = live[j];
                    Rigidbody ra = body[i], rbB = body[j];
                    if (ra != null && ReferenceEquals(ra, rbB)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynamicA = ra != null || a is CharacterController, dynamicB = rbB != null || b is CharacterController;
                    if (trigger ? !(dynamicA || dynamicB) : !((ra != null && !ra.isKinematic) || (rbB != null && !rbB.isKinematic))) continue;
                    if (a is SphereCollider sa && b is SphereCollider sb)
                    {
                        float r = sa.WorldRadius + sb.WorldRadius;
                        if ((sa.WorldCenter - sb.WorldCenter).sqrMagnitude > r * r) continue;
                    }
                    else if (a is SphereCollider s1 && bounds[j].SqrDistance(s1.WorldCenter) > s1.WorldRadius * s1.WorldRadius) continue;
                    else if (b is SphereCollider s2 && bounds[i].SqrDistance(s2.WorldCenter) > s2.WorldRadius * s2.WorldRadius) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? new Pair { a = a, b = b } : new Pair { a = b, b = a };
                    now[key] = trigger;
                    order.Add(key);
                }
            }

            var previous = s_Contacts;
            var previousOrder = s_Order.ToArray();
            s_Contacts = now;
            s_Order.Clear();
            s_Order.AddRange(order);

            foreach (var p in order)
            {
                bool trigger = now[p];
                bool had = previous.TryGetValue(p, out bool wasTrigger) && wasTrigger == trigger;
                Send(p, trigger, had ? "Stay" : "Enter");
            }
            foreach (var p in previousOrder)
            {
                if (now.ContainsKey(p)) continue;
                if (p.a == null || p.b == null) continue;
                Send(p, previous[p], "Exit");
            }
        }

        private static void Send(Pair p, bool trigger, string phase)
        {
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            if (!Messages.Received(message)) return;
            Deliver(p.a, p.b, message, trigger);
            if (p.a != null && p.b != null) Deliver(p.b, p.a, message, trigger);
        }

        // The message goes to the MonoBehaviours of the collider's object and of its Rigidbody's object, as Unity sends it.
        private static void Deliver(Collider self, Collider other, string message, bool trigger)
        {
            if (self == null || other == null) return;
            Rigidbody body = self.attachedRigidbody;
            GameObject second = body != null && body.gameObject != self.gameObject ? body.gameObject : null;
            if (!Receives(self.gameObject, message) && (second == null || !Receives(second, message))) return;
            object arg = other;
            if (!trigger)
            {
                Rigidbody ra = self.attachedRigidbody, rb = other.attachedRigidbody;
                Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
                Bounds ba = self.bounds, bb = other.bounds;
                // The single contact point and normal are estimated from the two bounds, not found
                // on the real surfaces as in Unity.
                Vector3 point = (ba.ClosestPoint(bb.center) + bb.ClosestPoint(ba.center)) * 0.5f;
                Vector3 normal = (ba.center - bb.center).normalized;
                arg = new Collision
                {
                    m_Collider = other,
                    relativeVelocity = vb - va,
                    m_Contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other } },
                };
            }
            var targets = second == null ? new[] { self.gameObject } : new[] { self.gameObject, second };
            foreach (var go in targets)
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken) Messages.Call(mb, message, arg);
        }

        private static bool Receives(GameObject go, string message)
        {
            foreach (var c in go.m_Components)
                if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken && Messages.Find(mb.GetType(), message, -1) != null) return true;
            return false;
        }
    }
}
