/*
 * Drives a legacy Animation component for a character. Move picks one of three clips from the
 * speed, and Aim turns the root toward a point in the horizontal plane. Init reads the Animation,
 * a PController and an angular speed from the parameter array through Get. Every other animator
 * call does nothing here.
 */
using UnityEngine;

namespace CyreLor
{
  public class AnimatorAnimation : IAnimatorLogic
  {
    private AnimatorSystemBase animatorSystemBase = null;
    private Animation animation = null;
    private Transform root = null;

    private float angularSpeed = 0;
    private float oldSpeed = 0;
    
    private PController pController;

    private Vector3 direction;
    private Vector3 position;
    private Quaternion rotation;

    #region IModuleLogic
    public void Init(AnimatorSystemBase animatorSystemBase, params object[] paramters)
    {
      this.animatorSystemBase = animatorSystemBase;
      this.animation = paramters.Get<Animation>(0);
      this.root = animatorSystemBase.Root;
      this.pController = paramters.Get<PController>(0);
      this.angularSpeed = paramters.Get<float>(0);
    }

    /// <summary>
    /// Replaces the controller that Aim reads its position from. One of the Init overloads must set
    /// it before Aim is called.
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
      // Move only calls Play when the speed changes. oldSpeed starts at 0, so a first Move with
      // speed 0 plays no clip at all.
      if(speed == this.oldSpeed)
      {
        return;
      }

      this.oldSpeed = speed;
      // Speed 0.3 gives "walk" and 0.8 gives "run". Exactly 0.5 still gives "walk", and 0 or a
      // negative speed gives "idle".
      var clip = speed > 0f ? (speed > 0.5f ? "run" : "walk") : "idle";
      this.animation.Play(clip);
    }

    public void Jump(int jumpState)
    {}

    public void Aim(Vector3 point)
    {
      // direction.y is never assigned, so it stays 0 and the root only turns about the vertical
      // axis. Each frame the slerp closes a fraction angularSpeed * deltaTime of the gap, e.g. 2 *
      // 0.016 = 0.032.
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
