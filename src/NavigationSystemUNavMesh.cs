/*
 * A navigation service backed by Unity's NavMesh and registered under the Navigation static type.
 * Paths are computed over all areas (mask -1), and each AI reuses one NavMeshPath kept in a per-AI
 * dictionary, so repeated queries do not create new path objects. GetWay hands back the corner
 * array, while GetWayNonAlloc copies corners into an array the caller owns. NavigationMaskSettings
 * turns a team's area names into a bit mask once, and SettingsDictionary indexes those settings by
 * team.
 */
using UnityEngine;
using UnityEngine.AI;

namespace CyreLor {
    [System.Serializable]
    public class NavigationMaskSettings {
        [SerializeField] private int team;
        public int Team => team;
        [SerializeField] private string[] mask;
        /// <summary>
        /// -1 marks the mask as not yet built.
        /// </summary>
        private int maskInt = -1;
        public int Mask {
            get {
                // The mask is built on the first read by OR-ing one bit per area name. For
                // example, names that map to areas 0 and 3 give 1 | 8 = 9. An empty name array
                // gives 0, which is kept because it is not -1.
                if (maskInt == -1) {
                    maskInt = 0;
                    for (int i = 0; i < mask.Length; i++) {
                        maskInt |= 1 << NavMesh.GetAreaFromName(mask[i]);
                    }
                }
                return maskInt;
            }
        }
        [SerializeField] private string name = string.Empty;
    }
    public class NavigationSystemUNavMesh : StaticBehaviour, INavigation {
        [SerializeField] private NavigationMaskSettings[] settings;
        /// <summary>
        /// Keyed by the AI instance, so each AI owns one path object for as long as this component
        /// lives.
        /// </summary>
        private System.Collections.Generic.Dictionary<IAI, NavMeshPath> pathes;
        private System.Collections.Generic.Dictionary<IAI, NavMeshPath> Pathes {
            get {
                if (pathes == null) {
                    pathes = new System.Collections.Generic.Dictionary<IAI, NavMeshPath>();
                }
                return pathes;
            }
        }
        private System.Collections.Generic.Dictionary<int, NavigationMaskSettings> settingsDictionary;
        private System.Collections.Generic.Dictionary<int, NavigationMaskSettings> SettingsDictionary {
            get {
                // Built on first use. If two settings share a team, the later one in the array
                // replaces the earlier one.
                if (settingsDictionary == null) {
                    settingsDictionary = new System.Collections.Generic.Dictionary<int, NavigationMaskSettings>();
                    for (int i = 0; i < settings.Length; i++) {
                        settingsDictionary[settings[i].Team] = settings[i];
                    }
                }
                return settingsDictionary;
            }
        }
        public override StaticType StaticType => StaticType.Navigation;
        [SerializeField] Vector3[] checkers = new Vector3[] { new Vector3(2, 0, 0), new Vector3(-2, 0, 0), new Vector3(0, 0, -2), new Vector3(0, 0, 2) };

        public Vector3[] GetWay(Vector3 origin, Vector3 point, IAI ai) {
            int walkable = NavMesh.GetAreaFromName("Walkable");
            NavMeshPath path = null;
            // The first query for an AI creates its path and stores it, and later queries
            // overwrite that same object.
            if (!Pathes.TryGetValue(ai, out path))
            {
                path = new NavMeshPath();
                Pathes[ai] = path;
            }
            // Returns null when no path can be calculated.
            if (NavMesh.CalculatePath(origin, point, -1, path)) {
                return path.corners;
            }
            return null;
        }

        void Start() {

        }

        public int GetWayNonAlloc(Vector3 origin, Vector3 point, IAI ai, Vector3[] way) {
            int walkable = NavMesh.GetAreaFromName("Walkable");
            NavMeshPath path = null;
            if (!Pathes.TryGetValue(ai, out path))
            {
                path = new NavMeshPath();
                Pathes[ai] = path;
            }

            if (NavMesh.CalculatePath(origin, point, -1, path)) {
                // Writes at most way.Length corners and returns how many were written; a failed
                // calculation returns 0, so the caller can treat the count as the valid length.
                var answer = path.GetCornersNonAlloc(way);
                return answer;
            }
            return 0;
        }
        public Vector3 GetPoint(Vector3 point) {
            NavMeshHit hit;
            if (NavMesh.SamplePosition(point, out hit, 5, 1 << NavMesh.GetAreaFromName("Walkable"))) {
                return hit.position;
            }
            return point;
        }

        private void OnDrawGizmos() {
        }
    }
}
