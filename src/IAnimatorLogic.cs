/*
 * A contract for one animator parameter set: it is initialized from AnimatorSystemBase or a
 * PController, then receives climbing, stance, firing, weapon, movement, aim and life-cycle calls.
 */
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// One animator parameter set, driven by AnimatorSystemBase.
    /// </summary>
    public interface IAnimatorLogic
    {
        /// <summary>
        /// Each implementation decides what the extra params values mean.
        /// </summary>
        void Init(AnimatorSystemBase animatorSystemBase, params object[] paramters);
        void Init(PController pController);
        void Climb(bool enable, float direction);
        void State(int state);
        void Shoot(int state);
        void Grenade(int state);
        void SetWeapon(int weapon);
        void Crouch(bool value);
        void Reload(bool value);
        void Respawn();
        void Death();
        void Hit();
        void Aim(Vector3 point);
        void Move(Vector3 direction, float speed);
        void Jump(int jumpState);
    }
}
