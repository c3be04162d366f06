/*
 * Turns character commands into Animator parameters. Movement becomes an angle plus root-local
 * components, and aiming becomes a signed horizontal angle. Weapon class, crouch, reload, death,
 * hit and jump are set as plain parameters. Init takes the Animator and transforms from the
 * AnimatorSystemBase and ignores the extra parameters.
 */
using UnityEngine;

namespace CyreLor
{
  public class AnimatorAnimsetPro : IAnimatorLogic
  {
    private AnimatorSystemBase animatorSystemBase = null;
    private Animator animator = null;
    private Transform root = null;
    private Transform aimingPoint = null;
    private float vertical = 0f;
    private Vector3 point = new Vector3();

    #region IAnimatorLogic
    public void Init(AnimatorSystemBase animatorSystemBase, params object[] paramters)
    {
      this.animatorSystemBase = animatorSystemBase;
      this.animator = animatorSystemBase.Animator;
      this.root = animatorSystemBase.Root;
      this.aimingPoint = animatorSystemBase.AimingPoint;
    }

    public void Init(PController pController) { }

    public void Climb(bool enable, float direction) { }

    public void State(int state) { }

    public void Shoot(int state) { }

    public void Grenade(int state) { }

    public void SetWeapon(int weapon)
    {
      this.animator.SetInteger("WeaponClass", weapon);
    }

    public void Crouch(bool value)
    {
      this.animator.SetBool("Crouch", value);
    }
    
    public void Reload(bool value)
    {
      this.animator.SetBool("IsReload", value);
    }

    /// <summary>
    /// Respawn and Death only toggle the same IsDead bool.
    /// </summary>
    public void Respawn()
    {
      this.animator.SetBool("IsDead", false);
    }

    public void Hit()
    {
      // This class is not a MonoBehaviour, so it borrows the base component to run the coroutine
      // that holds IsHit1 for 0.2 seconds.
      this.animatorSystemBase.StartCoroutine(this.animatorSystemBase.SetAnimatorBoolOnTime("IsHit1", 0.2f));
    }

    public void Aim(Vector3 point)
    {
      this.point = point;

      // The angle is measured about the world up axis between the root's forward and the line to
      // the target.
      var horAngle = this.root.forward.AngleSigned(point - this.root.position, Vector3.up);
      this.vertical = this.root.forward.AngleSigned(point - this.root.position, this.root.right);
      this.animator.SetFloat("HorAimAngle", horAngle);
    }

    public void Move(Vector3 direction, float speed)
    {
      // Vector3 is a struct passed by value, so flattening it here leaves the caller's vector
      // unchanged.
      direction.y = 0;
      // The angle is negated, so its sign is opposite to the HorAimAngle sign computed in Aim.
      var angle = -this.root.forward.AngleSigned(direction, Vector3.up);

      // The direction is moved into the root's local space, so x is sideways and z is forward. A
      // unit vector along the root's forward gives Horizontal 0 and Vertical 1. The vector is not
      // normalized, so its length carries through.
      var dir = this.root.InverseTransformDirection(direction);

      this.animator.SetFloat("InputMagnitude", speed);
      this.animator.SetFloat("InputAngle", angle);

      this.animator.SetFloat("Horizontal", dir.x);
      this.animator.SetFloat("Vertical", dir.z);

      // Above 0.05 counts as moving and updates the start angle. A speed of exactly 0.05 updates
      // the stop angle instead and sets IsStopRU true.
      if (speed > 0.05f)
			{
        this.animator.SetFloat("WalkStartAngle", angle);
      }
			else
			{
        this.animator.SetFloat("WalkStopAngle", angle);
      }

      this.animator.SetBool("IsStopRU", speed <= 0.05f);
    }

    public void Death()
    {
      this.animator.SetBool("IsDead", true);
    }
    #endregion

    public void Jump(int jumpState)
    {
      // jumpState is ignored, and every call fires the trigger.
      this.animator.SetTrigger("Jump");
    }
  }
}
