/*
 * Marks one patrol point with a type, an index that Way assigns, and a Position copied from the
 * transform in Awake, which later moves do not update.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    public class Waypoint : MonoBehaviour
    {
        [SerializeField] private WaypointType type;
        [SerializeField] private int index = -1;

        public Vector3 Position { get; set; }
        public WaypointType Type => type;
        public int Index { get => index; set => index = value; }

        private void Awake()
        {
            Position = transform.position;
        }
    }
}
