/*
 * Destroys the configured objects, rigidbodies and colliders after a delay the first time a
 * collider on a named layer enters the trigger. An empty layer name turns the behaviour off. A
 * flag makes sure the destruction is scheduled only once.
 */
using UnityEngine;

namespace CyreLor
{
    public class PhysicsLayerDestroyer : MonoBehaviour
    {
        [SerializeField] private string layer = string.Empty;
        [SerializeField] private float time = 0.0f;
        [SerializeField] private GameObject[] gameObjects;
        [SerializeField] private Rigidbody[] rigidbodies;
        [SerializeField] private Collider[] colliders;

        private bool destroyed = false;

        private void OnTriggerEnter(Collider other)
        {
            if (layer.IsNullOrEmpty()) return;
            if (other.gameObject.layer != LayerMask.NameToLayer(layer)) return;
            if (destroyed) return;
            destroyed = true;
            DestroyComponents(gameObjects);
            DestroyComponents(rigidbodies);
            DestroyComponents(colliders);
        }

        private void DestroyComponents(UnityEngine.Object[] components)
        {
            if (components == null) return;
            for (int i = 0; i < components.Length; i++)
            {
                // Passes time as the Destroy delay in seconds. At the default of zero, the
                // destruction happens at the end of the current frame.
                Destroy(components[i], time);
            }
        }
    }
}
