/*
 * Maps every animator command onto an Animator: climbing, a generic state, shooting, grenade,
 * weapon class, crouch, reload, death, hit, movement, air state and aiming. Aim turns the root at
 * the angular speed read from the Init parameters. The hit and death data go straight to
 * parameters here, with no coroutine from the base.
 */
using System;
using UnityEngine;

namespace CyreLor
{
  public class AnimatorToonSoldiers : IAnimatorLogic
  {
    private AnimatorSystemBase animatorSystemBase = null;
    private Animator animator = null;
    private Transform root = null;
    private float angularSpeed = 0;
    private float oldDirection = 0;

    #region IModuleLogic
    public void Init(AnimatorSystemBase animatorSystemBase, params object[] paramters)
    {
      this.animatorSystemBase = animatorSystemBase;
      this.animator = animatorSystemBase.Animator;
      this.root = animatorSystemBase.Root;
      this.angularSpeed = paramters.Get<float>(0);
    }

    public void Init(PController pController) { }

    public void Climb(bool enable, float direction)
    {
      this.animator.SetBool("Climb", enable);
      this.animator.SetFloat("ClimbDirection", direction);
    }

    public void State(int state)
    {
      this.animator.SetInteger("State", state);
    }

    public void Shoot(int state)
    {
      this.animator.SetInteger("ShootState", state);
    }

    /// <summary>
    /// state is ignored, and each call fires the trigger.
    /// </summary>
    public void Grenade(int state)
    {
      this.animator.SetTrigger("Grenade");
    }

    public void SetWeapon(int weapon)
    {
      this.animator.SetInteger("WeaponClass", weapon);
    }

    public void Crouch(bool value)
    {
      this.animator.SetBool("Crouch", value);
    }

    /// <summary>
    /// The trigger fires on every call, whether value is true or false.
    /// </summary>
    public void Reload(bool value)
    {
      this.animator.SetTrigger("Reload");
    }

    public void Respawn()
    {
      // -1 lies outside the 0–4 range that Death picks from, so it marks the alive state.
      this.animator.SetFloat("Death", -1);
    }

    public void Death()
    {
      // With int arguments Range excludes the maximum, so rnd is one of 0, 1, 2, 3 or 4.
      float rnd = UnityEngine.Random.Range(0, 5);
      Debug.LogFormat(this.root, "Death: {0}", rnd);
      this.animator.SetFloat("Death", rnd);
    }

    public void Hit()
    {
      this.animator.SetTrigger("Hit");
    }

    public void Move(Vector3 direction, float speed)
    {
      // Normalizing happens before y is zeroed. So (0, 1, 1) becomes (0, 0.707, 0.707) and then
      // (0, 0, 0.707), which leaves a planar length below 1. The components are world x and z, not
      // root-local.
      direction.Normalize();
      direction.y = 0;
      
      this.animator.SetFloat("Speed", speed);
      this.animator.SetFloat("Vertical", direction.z);
      
      // Horizontal is mirrored when moving backward. For (0.6, 0, -0.8), Vertical is -0.8 and
      // Horizontal is -0.6. Below 0.1 of |z|, the sign stays 1.
      var sign = Mathf.Abs(direction.z) > 0.1f ? Mathf.Sign(direction.z) : 1f;
      this.animator.SetFloat("Horizontal", direction.x * sign);
    }

    public void Jump(int jumpState)
    {
      this.animator.SetInteger("AirState", jumpState);
    }

    public void Aim(Vector3 point)
    {
      var direction = point - this.root.position;
      direction.y = 0;
      this.root.rotation = Quaternion.Slerp(this.root.rotation, Quaternion.LookRotation(direction), this.angularSpeed * Time.deltaTime);
    }
    #endregion
  }
}
