// Stand-in for UnityEngine's rendering, art and audio: Camera (real projection math), inert renderers, materials, textures, sprites, meshes, particles, audio.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private int m_CullingMask = -1;

        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public float nearClipPlane { get => m_NearClipPlane; set => m_NearClipPlane = value; }
        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public int cullingMask { get => m_CullingMask; set => m_CullingMask = value; }

        internal override void OnAdded()
        {
            if (!m_GameObject.m_IsAsset) World.cameras.Add(this);
        }

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in World.cameras)
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        private static float Aspect => (float)Screen.width / Screen.height;

        // Half the view's height at a distance in front of the camera.
        private float HalfHeight(float distance) =>
            m_Orthographic ? m_OrthographicSize : (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * distance;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float h = HalfHeight(local.z);
            if (Math.Abs(h) < 1E-12f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3((local.x / (h * Aspect) + 1f) * 0.5f, (local.y / h + 1f) * 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        private Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float h = HalfHeight(position.z);
            var local = new Vector3((position.x * 2f - 1f) * h * Aspect, (position.y * 2f - 1f) * h, position.z);
            return t.position + t.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));

        // From the near plane, away from the camera (along its forward when orthographic).
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            Vector3 dir = m_Orthographic ? transform.forward : origin - transform.position;
            return new Ray(origin, dir);
        }

        public Ray ScreenPointToRay(Vector3 position) =>
            ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        private bool m_Instanced;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isVisible => m_Enabled && m_GameObject.activeInHierarchy;
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }

        // Like Unity, the first access makes this renderer's own copies of its materials.
        public Material material
        {
            get { Instance(); return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])m_Materials.Clone(); }
            set => sharedMaterials = value;
        }

        private void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] private Mesh m_Mesh;
        [SerializeField] private Transform[] m_Bones = new Transform[0];
        [SerializeField] private Transform m_RootBone;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        public Transform[] bones { get => m_Bones; set => m_Bones = value; }
        public Transform rootBone { get => m_RootBone; set => m_RootBone = value; }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[0];
        public int positionCount
        {
            get => m_Positions.Length;
            set { var p = new Vector3[Math.Max(0, value)]; Array.Copy(m_Positions, p, Math.Min(p.Length, m_Positions.Length)); m_Positions = p; }
        }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public void SetPositions(Vector3[] positions) { positionCount = positions.Length; Array.Copy(positions, m_Positions, positions.Length); }
        public bool useWorldSpace { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
    }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;
        private bool m_Instanced;
        public Mesh sharedMesh { get => m_Mesh; set { m_Mesh = value; m_Instanced = false; } }
        // Like Unity, the first access gives this filter its own copy of the mesh.
        public Mesh mesh
        {
            get
            {
                if (!m_Instanced && m_Mesh != null) { m_Mesh = m_Mesh.Copy(); m_Instanced = true; }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Instanced = true; }
        }
    }

    // Keeps the properties it is given.
    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        internal Material() { }
        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.m_Properties) m_Properties[kv.Key] = kv.Value;
        }
        internal override Object CloneObject() => new Material(this);

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => m_Properties.TryGetValue("_MainTex", out object t) ? (Texture)t : null; set => SetTexture("_MainTex", value); }

        public void SetColor(string name, Color value) => m_Properties[name] = value;
        public Color GetColor(string name) => m_Properties.TryGetValue(name, out object v) && v is Color c ? c : Color.white;
        public void SetFloat(string name, float value) => m_Properties[name] = value;
        public float GetFloat(string name) => m_Properties.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public void SetTexture(string name, Texture value) => m_Properties[name] = value;
        public void SetTextureOffset(string name, Vector2 value) => m_Properties[name + "_offset"] = value;
    }

    public class Texture : Object
    {
        internal Texture() { }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
    }

    public class Sprite : Object
    {
        internal Sprite() { }
    }

    public class Mesh : Object
    {
        public Mesh() { }
        public Vector3[] vertices { get; set; } = new Vector3[0];
        internal Bounds bounds { get; set; }

        internal override Object CloneObject() => Copy();
        internal Mesh Copy() => new Mesh { name = name + " Instance", vertices = (Vector3[])vertices.Clone(), bounds = bounds };
    }

    // Keeps the play state only; nothing is emitted.
    public class ParticleSystem : Component
    {
        [SerializeField] private bool m_PlayOnAwake = true;
        private bool m_Playing;
        private bool m_Started;

        // Play on awake: playing from the moment it is first active in the scene, until stopped.
        public bool isPlaying
        {
            get
            {
                if (!m_Started && m_PlayOnAwake && m_GameObject.activeInHierarchy) { m_Started = true; m_Playing = true; }
                return m_Playing && m_GameObject.activeInHierarchy;
            }
        }

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            m_Started = true;
            m_Playing = true;
            if (withChildren) foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) if (ps != this) ps.Play(false);
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            m_Started = true;
            m_Playing = false;
            if (withChildren) foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) if (ps != this) ps.Stop(false);
        }
    }

    public class AudioClip : Object
    {
        internal AudioClip() { }
    }

    // Keeps what it is told to play; no sound.
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_PlayOnAwake = true;
        private bool m_Playing;
        private bool m_Started;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }

        // Play on awake: playing its clip from the moment it is first active and enabled, until stopped.
        public bool isPlaying
        {
            get
            {
                if (!m_Started && m_PlayOnAwake && m_Clip != null && isActiveAndEnabled) { m_Started = true; m_Playing = true; }
                return m_Playing && isActiveAndEnabled;
            }
        }

        public void Play() { m_Started = true; m_Playing = m_Clip != null; }
        public void Stop() { m_Started = true; m_Playing = false; }
    }
}
