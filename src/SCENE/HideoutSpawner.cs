/*
 * A scene marker where a hideout may appear. At Start it registers with the Hideouts container. On
 * each Spawn message it rolls against its probability and, on success, asks that container to
 * instantiate a hideout at its position and rotation, then parents the result to its own parent.
 * Group -1 means the spawner belongs to no group.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.SCENE
{
    public class HideoutSpawner : MonoBehaviour, ISubscriber, IHideoutSpawner
    {
        [SerializeField]
        MapTheme theme = MapTheme.None;
        [SerializeField]
        int group = -1;
        [SerializeField]
        List<HideoutSize> sizes = new List<HideoutSize>() { HideoutSize.Small };
        [SerializeField]
        float probability = 0.3f;
        [SerializeField]
        Color gizmosColor = new Color(0.5f, 0, 0);

        public Color GizmosColor { get { return gizmosColor; } }

        #region IEntity
        public string Description
        {
            get { return name; }
            set { name = value; }
        }
        #endregion

        #region ISubscriber
        public void Reaction(Message type, params object[] parameters)
        {
            if (type == Message.Spawn)
            {
                Spawn();
            }
        }
        #endregion

        #region IHideoutSpawner
        public int Group { get { return group; } }
        public HideoutSize RandomSize { get { return sizes.RandomElement(); } }

        public Vector3 Position { get { return transform.position; } }
        public Quaternion Rotation { get { return transform.rotation; } }
        #endregion

        void Start()
        {
            StaticType.Hideouts.Instance<IHideouts>().AddSpawnerToGroup(this);
        }

        void Spawn()
        {
            // A roll above probability skips the spawn; with the default 0.3, a roll of 0.25
            // spawns and a roll of 0.6 does not.
            if(UnityEngine.Random.Range(0.0f, 1.0f) > probability)
            {
                return;
            }

            GameObject go = StaticType.Hideouts.Instance<IHideouts>().Instantiate(this);
            if(go != null)
            {
                go.transform.SetParent(transform.parent);
            }
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = gizmosColor;
            // The gizmo width follows the largest listed size (4.5 for Big, 3 for Medium, else
            // 1.5), and the cube is raised by half its 1-unit height.
            var radius = sizes.Contains(HideoutSize.Big) ? 4.5f : (sizes.Contains(HideoutSize.Medium) ? 3 : 1.5f);
            Gizmos.DrawCube(transform.position + Vector3.up * 0.5f, new Vector3(radius, 1, radius));
        }
    }
}
