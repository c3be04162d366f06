/*
 * Feeds speed, movement angle, crouch, reload, death and hit into an Animator. Aim turns the root
 * toward a point at a rate set by the angular speed read from the Init parameters. Climb, state,
 * shoot and grenade calls are ignored.
 */
using UnityEngine;

namespace CyreLor
{
  public class AnimatorSimple : IAnimatorLogic
  {
    private AnimatorSystemBase animatorSystemBase = null;
    private Animator animator = null;
    private Transform root = null;
    private float angularSpeed = 0;

    #region IModuleLogic
    public void Init(AnimatorSystemBase animatorSystemBase, params object[] paramters)
    {
      this.animatorSystemBase = animatorSystemBase;
      this.animator = animatorSystemBase.Animator;
      this.root = animatorSystemBase.Root;
      this.angularSpeed = paramters.Get<float>(0);
    }

    public void Init(PController pController) { }

    public void Climb(bool enable, float direction) { }

    public void State(int state) { }

    public void Shoot(int state) { }

    public void Grenade(int state) { }

    public void Crouch(bool value)
    {
      this.animator.SetBool("Crouch", value);
    }
    
    public void SetWeapon(int weapon)
    {
      // WeaponClass is set to 1 whatever weapon is passed.
      this.animator.SetInteger("WeaponClass", 1);
    }

    public void Reload(bool value)
    {
      this.animator.SetBool("IsReload", value);
    }

    public void Respawn()
    {
      // This controller's death flag is named "Dead", not "IsDead".
      this.animator.SetBool("Dead", false);
    }

    public void Death()
    {
      this.animator.SetBool("Dead", true);
    }

    public void Hit()
    {
      // The base component runs the coroutine because this class cannot start one itself. "Hit" is
      // held true for 0.2 seconds.
      this.animatorSystemBase.StartCoroutine(this.animatorSystemBase.SetAnimatorBoolOnTime("Hit", 0.2f));
    }

    public void Aim(Vector3 point)
    {
      var direction = point - this.root.position;
      // Zeroing y keeps the rotation to yaw only, so the root does not tilt toward targets above
      // or below it.
      direction.y = 0;
      this.root.rotation = Quaternion.Slerp(this.root.rotation, Quaternion.LookRotation(direction), this.angularSpeed * Time.deltaTime);
    }

    public void Move(Vector3 direction, float speed)
    {
      direction.y = 0;
      var angle = this.root.forward.AngleSigned(direction, Vector3.up);
      this.animator.SetFloat("Speed", speed);
      // At speed 0.1 or below, AngleMovement keeps its last value. For example, slowing to 0.05
      // updates Speed but leaves the angle from the last real movement.
      if (speed > 0.1f)
      {
        this.animator.SetFloat("AngleMovement", angle);
      }
    }
    #endregion

    public void Jump(int jumpState)
    {
      this.animator.SetTrigger("Jump");
    }
  }
}
