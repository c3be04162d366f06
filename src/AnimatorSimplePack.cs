/*
 * Sends only a hashed speed parameter to an Animator. Aim turns the root toward a point, measured
 * from the PController's position, at the angular speed read in Init. All other animator calls are
 * empty.
 */
using UnityEngine;

namespace CyreLor
{
  public class AnimatorSimplePack : IAnimatorLogic
  {
    private AnimatorSystemBase animatorSystemBase = null;
    private Animator animator = null;
    private Transform root = null;
          
    private float angularSpeed = 0;
    private float oldSpeed = 0;
    private int hashSpeed;
    private int hashBodyF;

    private PController pController;

    /// <summary>
    /// Reused across Aim calls. Its y is never written, so it stays 0 and LookRotation yields yaw
    /// only.
    /// </summary>
    private Vector3 direction;
    private Vector3 position;
    private Quaternion rotation;

    #region IModuleLogic
    public void Init(AnimatorSystemBase animatorSystemBase, params object[] paramters)
    {
      this.animatorSystemBase = animatorSystemBase;
      this.animator = animatorSystemBase.Animator;
      this.root = animatorSystemBase.Root;

      this.pController = paramters.Get<PController>(0);
      this.angularSpeed = paramters.Get<float>(0);
      
      // The hash is computed once, so Move avoids a string lookup on each call. Move relies on
      // Init having run, since hashSpeed is 0 before that.
      this.hashSpeed = Animator.StringToHash("Speed_f");
    }

    /// <summary>
    /// Aim dereferences pController, so one of the Init overloads must supply it first.
    /// </summary>
    public void Init(PController pController)
    {
      this.pController = pController;
    }

    public void Climb(bool enable, float direction) { }

    public void State(int state) { }

    public void Shoot(int state) { }

    public void Grenade(int state) { }

    public void SetWeapon(int weapon) { }

    public void Crouch(bool value) { }

    public void Reload(bool value) { }

    public void Respawn() { }

    public void Death() { }

    public void Hit() { }

    public void Move(Vector3 direction, float speed)
    {
      // Unchanged speeds are dropped. Because oldSpeed starts at 0, an initial speed of 0 is never
      // written and the Animator's own default stays.
      if(speed == this.oldSpeed)
      {
        return;
      }

      this.oldSpeed = speed;
      this.animator.SetFloat(this.hashSpeed, speed);      
    }

    public void Jump(int jumpState)
    {}

    public void Aim(Vector3 point)
    {
      // The origin is the controller's position, not the root's. Slerp closes angularSpeed *
      // deltaTime of the remaining angle each call.
      this.position = this.pController.position;
      this.direction.x = point.x - this.position.x;
      this.direction.z = point.z - this.position.z;
      this.root.rotation = Quaternion.Slerp(this.root.rotation,
                                            Quaternion.LookRotation(this.direction),
                                            this.angularSpeed * Time.deltaTime);
    }
    #endregion
  }
}
