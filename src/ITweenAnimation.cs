using System;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Runs one tween per Transform: scale, position or rotation from start to target.
    /// </summary>
    public interface ITweenAnimation : IStatic
    {
        void Tween(Transform transform, Action onEndCallback, TweenParameter parameter, Vector3 start, Vector3 target, float time, float delay, TweenMode mode, int cycles);

        void Stop(Transform transform);
    }
}
