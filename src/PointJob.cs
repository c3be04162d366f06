/*
 * Parallel job in which each index adds point[i] multiplied by deltaTime to position[i]; point is
 * only read.
 */
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

namespace CyreLor
{
    struct PointJob : IJobParallelFor
    {

        [ReadOnly]
        public NativeArray<Vector3> point;

        public NativeArray<Vector3> position;

        public float deltaTime;

        public void Execute(int i)
        {
            position[i] += point[i] * deltaTime;
        }
    }
}
