// Stand-in for UnityEngine.AI: NavMeshAgent walks straight to its destination at its speed each frame; NavMesh paths are straight lines.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];
        public Vector3[] corners => (Vector3[])m_Corners.Clone();
        public int GetCornersNonAlloc(Vector3[] results)
        {
            int n = Math.Min(results.Length, m_Corners.Length);
            Array.Copy(m_Corners, results, n);
            return n;
        }
    }

    public static class NavMesh
    {
        private static readonly string[] s_Areas = { "Walkable", "Not Walkable", "Jump" };

        public static int GetAreaFromName(string areaName) => Array.IndexOf(s_Areas, areaName);

        // The straight line from source to target.
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            // areaMask is ignored and the result is always true, even where Unity would find no
            // path.
            path.m_Corners = new[] { sourcePosition, targetPosition };
            return true;
        }

        // Everywhere is on the mesh: the point itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // maxDistance and areaMask are ignored; Unity fails when no mesh point lies within
            // maxDistance.
            hit = new NavMeshHit { position = sourcePosition, distance = 0f, hit = true };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        [SerializeField] private float m_Speed = 3.5f;
        [SerializeField] private float m_AngularSpeed = 120f;
        [SerializeField] private float m_Acceleration = 8f;
        [SerializeField] private float m_StoppingDistance;
        [SerializeField] private ObstacleAvoidanceType m_ObstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        private Vector3 m_Destination;
        private bool m_HasPath;

        public float speed { get => m_Speed; set => m_Speed = value; }
        public float angularSpeed { get => m_AngularSpeed; set => m_AngularSpeed = value; }
        public float acceleration { get => m_Acceleration; set => m_Acceleration = value; }
        public float stoppingDistance { get => m_StoppingDistance; set => m_StoppingDistance = value; }
        public ObstacleAvoidanceType obstacleAvoidanceType { get => m_ObstacleAvoidanceType; set => m_ObstacleAvoidanceType = value; }
        public bool isStopped { get; set; }
        public bool hasPath => m_HasPath;
        public Vector3 velocity { get; set; }
        public float remainingDistance => m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f;

        public Vector3 destination
        {
            get => m_HasPath ? m_Destination : transform.position;
            set => SetDestination(value);
        }

        internal override void OnAdded()
        {
            if (!m_GameObject.m_IsAsset) World.agents.Add(this);
        }

        public bool SetDestination(Vector3 target)
        {
            // Every destination is accepted; Unity returns false, for one, when the agent is not
            // on a NavMesh.
            m_Destination = target;
            m_HasPath = true;
            return true;
        }
        public void ResetPath() { m_HasPath = false; velocity = Vector3.zero; }
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }
        // One frame: a straight step toward the destination, facing the way it walks.
        internal void Step(float dt)
        {
            if (!m_HasPath || !isActiveAndEnabled) return;
            if (isStopped) { velocity = Vector3.zero; return; }
            Vector3 pos = transform.position;
            Vector3 to = m_Destination - pos;
            float dist = to.magnitude;
            if (dist <= Math.Max(m_StoppingDistance, 1E-04f)) { velocity = Vector3.zero; return; }
            // The agent moves at full speed from the first frame and turns at once, ignoring
            // acceleration, angularSpeed and obstacle avoidance; Unity's agent speeds up and turns
            // at those rates.
            float step = Math.Min(m_Speed * dt, dist - m_StoppingDistance);
            Vector3 dir = to / dist;
            velocity = dir * m_Speed;
            transform.position = pos + dir * step;
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (flat.sqrMagnitude > 1E-08f) transform.rotation = Quaternion.LookRotation(flat);
        }

        internal static void StepAll(float dt)
        {
            foreach (var a in World.agents.ToArray()) if (!a.m_Destroyed) a.Step(dt);
        }
    }
}
