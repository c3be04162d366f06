/*
 * Animation events call methods by name on components of the animated GameObject. This component
 * exposes those names and forwards each call to a HandsAnimator, with some calls logged. GetCage,
 * SetCage, ToLeftHand, PlayWeaponAnimation and EndReload return quietly when no HandsAnimator is
 * assigned. GetBolt, SetBolt and DropCage forward without that check, and StartReload only logs.
 */
using UnityEngine;

namespace CyreLor
{
  public class HandsAnimatorEvents : MonoBehaviour
  {
    [SerializeField] private HandsAnimator handsAnimator;

    // Called by Animation.
    public void GetCage()
    {
      if(this.handsAnimator == null)
      {
        return;
      }

      this.handsAnimator.GetCage();
    }
    
    public void SetCage()
    {
      if(this.handsAnimator == null)
      {
        return;
      }

      this.handsAnimator.SetCage();
    }

    public void ToLeftHand()
    {
      if(this.handsAnimator == null)
      {
        return;
      }

      Debug.LogFormat(this, "To Left Hand: {0}", this.name);
      this.handsAnimator.ToLeftHand();
    }

    public void PlayWeaponAnimation(string triggerName)
    {
      if(this.handsAnimator == null)
      {
        return;
      }

      Debug.LogFormat(this, "PlayWeaponAnimation: {0}", triggerName);

      this.handsAnimator.PlayWeaponAnimation(triggerName);
    }
    
    /// <summary>
    /// Nothing is forwarded here. The call is only logged.
    /// </summary>
    public void StartReload()
    {
      Debug.LogFormat(this, "Start reload: {0}", this.name);
    }
    
    public void GetBolt()
    {
      Debug.LogFormat(this, "Get Bolt: {0}", this.name);
      this.handsAnimator.GetBolt();
    }
    
    public void SetBolt()
    {
      Debug.LogFormat(this, "Set Bolt: {0}", this.name);
      this.handsAnimator.SetBolt();
    }

    public void DropCage()
    {
      Debug.LogFormat(this, "Get Bolt: {0}", this.name);
      this.handsAnimator.DropCage();
    }
    
    public void EndReload()
    {
      if(this.handsAnimator == null)
      {
        return;
      }

      Debug.LogFormat(this, "End reload: {0}", this.name);
      this.handsAnimator.EndReload();
    }
}
}
