/*
 * Marks a team spawn point: it caches its transform and starting position on Awake, registers with
 * the respawn controller in Start and unregisters on destroy, each only if that controller exists.
 */
using UnityEngine;

namespace CyreLor
{
    public class Spawn : MonoBehaviour
    {
        [SerializeField] private int team;
        public Transform transform;
        public Vector3 position;

        public int Team
        {
            get => team;
            set => team = value;
        }

        private void Awake()
        {
            transform = gameObject.transform;
            position = transform.position;
        }

        private void Start()
        {
            if (ExtensionsBase.Exists(StaticType.RespawnController))
                ExtensionsBase.Instance<IRespawnController>(StaticType.RespawnController).Register(this);
        }

        private void OnDestroy()
        {
            if (ExtensionsBase.Exists(StaticType.RespawnController))
                ExtensionsBase.Instance<IRespawnController>(StaticType.RespawnController).UnRegister(this);
        }

        private void OnDrawGizmos()
        {
            // Team 0 draws blue and every other team red, as a sphere of radius 1 in the scene
            // view.
            Gizmos.color = team == 0 ? Color.blue : Color.red;
            Gizmos.DrawSphere(gameObject.transform.position, 1f);
        }
    }
}
