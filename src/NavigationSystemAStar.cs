/*
 * A navigation service registered under the Navigation static type; its GetPoint snaps a position
 * onto the nearest Walkable NavMesh spot.
 */
using UnityEngine.AI;
using UnityEngine;

namespace CyreLor {
    public class NavigationSystemAStar : StaticBehaviour, INavigation {
        public override StaticType StaticType => StaticType.Navigation;

        public Vector3[] GetWay(Vector3 origin, Vector3 point, IAI ai) {
            return null;
        }

        void Start() {

        }

        public int GetWayNonAlloc(Vector3 origin, Vector3 point, IAI ai, Vector3[] way) {
            return -1;
        }
        public Vector3 GetPoint(Vector3 point) {
            NavMeshHit hit;
            // Searches within 5 units of the point, on the Walkable area only; with no hit the
            // point comes back unchanged.
            if (NavMesh.SamplePosition(point, out hit, 5, 1 << NavMesh.GetAreaFromName("Walkable"))) {
                return hit.position;
            }
            return point;
        }

        private void OnDrawGizmos() {
        }
    }
}
