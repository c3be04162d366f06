/*
 * Makes a blood decal hug the ground. On enable it applies a random texture variant to the
 * renderer's material, then casts a ray down from every mesh vertex and moves each vertex onto the
 * surface it hits, lifted by height. Place records the undeformed vertices, and Reset copies them
 * back.
 */
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class TextureMap
    {
        [SerializeField] private Texture texture;
        [SerializeField] private string name = string.Empty;

        public void Apply(Material material)
        {
            material.SetTexture(name, texture);
        }
    }

    /// <summary>
    /// Applies every map in array order, so a later map naming the same property overwrites an
    /// earlier one.
    /// </summary>
    [System.Serializable]
    public class TextureVariant
    {
        [SerializeField] private TextureMap[] textures;

        public void Apply(Material material)
        {
            for (int i = 0; i < textures.Length; i++)
                textures[i].Apply(material);
        }
    }

    public class Blood : MonoBehaviour
    {
        [SerializeField] private Renderer renderer;
        [SerializeField] private MeshFilter meshFilter;
        [SerializeField] private TextureVariant[] variants;

        private Mesh mesh;
        private Vector3[] defaultVertices;

        [SerializeField] private float distance = 1f;
        [SerializeField] private float height = 0.03f;
        [SerializeField] private LayerMask mask = 0;

        private void OnEnable()
        {
            RandomTexture();
            Place();
        }

        public void RandomTexture()
        {
            if (renderer == null)
                return;
            variants.RandomElement().Apply(renderer.material);
        }

        /// <summary>
        /// Unity also calls a method named Reset in the editor when the component is added or
        /// reset; the guards make it do nothing until Place has stored default vertices.
        /// </summary>
        public void Reset()
        {
            if (meshFilter == null)
                return;
            if (defaultVertices == null)
                return;
            Vector3[] updatedVertices = new Vector3[mesh.vertices.Length];

            for (int i = 0; i < defaultVertices.Length; i++)
                updatedVertices[i] = defaultVertices[i];
            mesh.vertices = updatedVertices;
        }

        public void Place()
        {
            if (meshFilter == null)
                return;
            mesh = meshFilter.mesh;
            defaultVertices = mesh.vertices;

            Vector3 pos;
            Vector3 up = -transform.up;
            Vector3[] updatedVertices = new Vector3[mesh.vertices.Length];
            RaycastHit hit;

            for (int i = 0; i < defaultVertices.Length; i++)
            {
                pos = meshFilter.transform.TransformPoint(defaultVertices[i]);
                updatedVertices[i] = defaultVertices[i];
                // Rays start at each vertex in world space, and hits are turned back into mesh
                // space; with height 0.03, a hit at world y = 2 under an upright decal puts the
                // vertex at y = 2.03.
                if (Physics.Raycast(pos, up, out hit, distance, mask))
                    updatedVertices[i] = meshFilter.transform.InverseTransformPoint(hit.point + transform.up * height);
                else if (Application.isPlaying)
                {
                    // Outside play mode a miss keeps the vertex as it was; in play the whole decal
                    // object is destroyed and the loop stops.
                    Destroy(gameObject);
                    Debug.LogWarning("Hit is null!", this);
                    break;
                }
            }
            mesh.vertices = updatedVertices;
        }
    }
}
