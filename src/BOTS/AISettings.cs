/*
 * Adds actions to a unit's AI from inspector values. In Start, a set target adds a Follow action
 * under Aggression, and a non-negative wayIndex adds a Patrol action along that way. The SetWay
 * overloads assign a way by index, at random, or directly.
 */
using UnityEngine;

namespace CyreLor.BOTS
{
    public class AISettings : MonoBehaviour
    {
        [SerializeField] private AI ai;
        [SerializeField] private Transform target;
        [SerializeField] private int wayIndex  = -1;
        /// <summary>
        /// Caches the unit controller's AI on first access unless one with a unit was assigned
        /// (the serializer's own instance has none).
        /// </summary>
        private AI AI => ai = ai == null || ai.GameObject == null ? (AI)GetComponent<IUnitController>().AI : ai;

        private void Start()
        {
            if (target != null)
            {
                // The AI check runs the getter, which fills the ai field that is passed in the
                // argument array.
                if (AI != null)
                { AI.AddAction(AIStatus.Aggression, ActionsFactory.CreateAction(new object[] { AIAction.Follow, target, ai, -1f })); }
            }

            if (wayIndex >= 0)
            {
                SetWay(wayIndex);
            }
        }

        public void SetRandomWay()
        {
            SetWay(StaticType.Ways.Instance<IWays>().GetRandom());
        }
        public void SetWay(int wayIndex)
        {
            this.wayIndex = wayIndex;
            // GetByIndex gives null for an out-of-range index, and SetWay(Way) then adds nothing.
            SetWay(StaticType.Ways.Instance<IWays>().GetByIndex(wayIndex));
        }

        public void SetWay(Way way)
        {
            if (way != null)
            {
                // The patrol starts at the waypoint nearest the unit's current position, or at
                // index 0 if the way has no waypoints.
                if (AI != null)
                { AI.AddAction(AIStatus.Calmness, ActionsFactory.CreateAction(new object[] { AIAction.Patrol, way, ai, way.GetNearIndex(transform.position), false })); }
            }
        }
    }
}
