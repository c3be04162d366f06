/*
 * Holds an ordered list of waypoints for patrols. The Waypoints getter fills itself on demand,
 * from Waypoint components under the object or else from its direct children, and numbers them 0
 * to n-1. GetNear and GetNearIndex pick the waypoint closest to a position, and OnDrawGizmos draws
 * the path in the editor.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    public class Way : MonoBehaviour
    {
        [SerializeField] private Waypoint[] waypoints;
        [SerializeField] private PatrolMode mode;

        public Waypoint[] Waypoints
        {
            get
            {
                // Runs only while the array is null or empty, so a filled serialized array keeps
                // its stored indices. An empty serialized array skips GetComponentsInChildren and
                // goes straight to the children; with no children it stays empty, and this block
                // runs on every access.
                if (waypoints == null || waypoints.Length == 0)
                {
                    if (waypoints == null)
                    { waypoints = GetComponentsInChildren<Waypoint>(); }

                    if (waypoints == null || waypoints.Length == 0)
                    {
                        waypoints = new Waypoint[transform.childCount];
                        for (int i = 0; i < waypoints.Length; i++)
                        {
                            waypoints[i] = transform.GetChild(i).gameObject.GetOrAdd<Waypoint>();
                        }
                    }

                    for (int i = 0; i < waypoints.Length; i++)
                    {
                        waypoints[i].Index = i;
                    }
                }

                return waypoints;
            }
        }
        public PatrolMode Mode => mode;

        public int GetNearIndex(Vector3 position)
        {
            Waypoint w = GetNear(position);
            // An empty way gives 0, the same value as a first waypoint.
            if (w == null)
            { return 0; }
            return GetNear(position).Index;
        }
        public Waypoint GetNear(Vector3 position)
        {
            if (Waypoints.Length == 0)
            {
                return null;
            }
            Waypoint wNear = Waypoints[0];
            float distanceTo = Vector3.Distance(position, wNear.Position);

            // Uses each Position cached in Waypoint.Awake, not the live transform; the strict <
            // keeps the earliest of tied waypoints.
            for (int i = 0; i < waypoints.Length; i++)
            {
                Waypoint wTemp = Waypoints[i];
                float dist = Vector3.Distance(wTemp.Position, position);
                if (dist < distanceTo)
                {
                    distanceTo = dist;
                    wNear = wTemp;
                }
            }

            return wNear;
        }
        private void OnDrawGizmos()
        {
            if (Waypoints == null)
            { return; }

            for (int i = 0; i < Waypoints.Length; i++)
            {
                Gizmos.color = i == 0 ? Color.cyan : Color.yellow;
                Gizmos.DrawSphere(Waypoints[i].transform.position, 0.05f);

                if (i > 0)
                {
                    Debug.DrawLine(Waypoints[i].transform.position, Waypoints[i - 1].transform.position, Color.yellow);
                }
            }

            // Cycle mode also draws the closing segment from the last waypoint back to the first.
            if (mode == PatrolMode.Cycle)
            {
                Debug.DrawLine(Waypoints[0].transform.position, Waypoints[Waypoints.Length - 1].transform.position, Color.yellow);
            }
        }

        public override string ToString()
        {
            return name + "(" + Waypoints.Length + ")";
        }
    }
}
