/*
 * A serializable IK target tied to one avatar goal and one transform, with its own active flag and
 * an IK type used for filtering. Enable pins the goal to the transform at full weight when both
 * the caller's switch and the element's own flag are on. Otherwise it sets both weights to zero.
 */
using System;
using UnityEngine;

namespace CyreLor
{
  [Serializable]
  public class IKElement : IIKElement
  {
    [SerializeField] private Transform targetPosition;
    [SerializeField] private string name = string.Empty;
    [SerializeField] private AvatarIKGoal goal = AvatarIKGoal.RightHand;
    [SerializeField] private bool active = true;
    /// <summary>
    /// IKController keeps only the elements whose type matches its own, filtered through the
    /// model's GetIKByType.
    /// </summary>
    [SerializeField] private IKType type = IKType.ThirdPerson;

    
    public IKType Type
    {
      get
      {
        return this.type;
      }
    }

    public bool Active
    {
      get
      {
        return this.active;
      }

      set
      {
        this.active = value;
      }
    }

    public AvatarIKGoal Goal
    {
      get
      {
        return this.goal;
      }
    }

    public Transform TargetPosition
    {
      get
      {
        return this.targetPosition;
      }
    }

    public void Enable(Animator animator, bool value)
    {
      // Without a target the goal's weights are not touched at all, not even zeroed.
      if(this.targetPosition == null)
      {
        return;
      }

      if(value && this.Active)
			{
        // Weight 1 makes the target fully override the animated position and rotation of the goal.
        animator.SetIKPositionWeight(this.Goal, 1);
        animator.SetIKRotationWeight(this.Goal, 1);
        animator.SetIKPosition(this.Goal, targetPosition.position);
        animator.SetIKRotation(this.Goal, targetPosition.rotation);
      }
			else
			{
        animator.SetIKPositionWeight(this.Goal, 0);
        animator.SetIKRotationWeight(this.Goal, 0);
      }
    }
  }
}
