/*
 * Controls first-person hands. It fires an Animator trigger named after each requested
 * HandsAnimationType. It adopts a newly instantiated weapon's controller and placement. It exposes
 * animation-event methods that move the weapon's cage and bolt modules between hand points and the
 * weapon. weaponModel comes only from the ModelInstantiated message, and most event methods read
 * it without checking. EndReload reports completion to this component's own subscribers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
  public class HandsAnimator : MonoBehaviour, IAnimatorProcessor
  {
    [SerializeField] private Animator animator;
    [SerializeField] private Transform model;
    [SerializeField] private Transform cagePoint;
    [SerializeField] private Transform boltPoint;
    [SerializeField] private Transform rightPoint;
    [SerializeField] private Transform leftPoint;
    
    private IWeaponModel weaponModel = null;
    /// <summary>
    /// Created lazily by the Subscribers property.
    /// </summary>
    private List<ISubscriber> subscribers = null;
    
    #region ISubscriber
    public string Description
    {
      get
      {
        return this.name;
      }
      set
      {
        this.name = value;
      }
    }

    public void Reaction(Message message, params object[] parameters)
    {
      switch (message)
      {
        case Message.AnimationRequest:
        {
          this.Play(parameters.Get<HandsAnimationType>(0));
          break;
        }

        case Message.ModelInstantiated:
        {
          weaponModel = parameters.Get<IWeaponModel>(0);
          // Without a controller the weapon model is still stored, but the previous controller and
          // model placement are kept.
          if(weaponModel.Controller != null)
          {
            this.animator.runtimeAnimatorController = weaponModel.Controller;
            this.model.localPosition = weaponModel.ParentPosition;
            this.model.localEulerAngles = weaponModel.ParentEulerAngles;
          }

          break;
        }
      }
    }
    #endregion

    #region ISender
    public List<ISubscriber> Subscribers
    {
      get
      {
        if(this.subscribers == null)
        {
          this.subscribers = new List<ISubscriber>();
        }

        return this.subscribers;
      }
    }

    public void AddSubscriber(ISubscriber subscriber)
    {
      if(subscriber == null)
      {
        return;
      }

      // A subscriber already in the list is not added twice.
      if(this.Subscribers.Contains(subscriber))
      {
        return;
      }

      this.Subscribers.Add(subscriber);
    }

    public void RemoveSubscriber(ISubscriber subscriber)
    {
      this.Subscribers.Remove(subscriber);
    }

    public void Event(Message message, params object[] parameters)
    {
      // Count is re-read on each pass. A subscriber that removes itself inside Reaction shifts the
      // list and can cause the next subscriber to be skipped.
      for (int i = 0; i < this.Subscribers.Count; i++)
        this.Subscribers[i].Reaction(message, parameters);
    }
    #endregion

    private void Play(HandsAnimationType animationType)
    {
      if(this.animator == null)
      {
        return;
      }

      // The trigger is the enum name, e.g. HandsAnimationType.Reload fires "Reload". The
      // controller needs triggers with matching names.
      var clip = animationType.ToString();      
      this.animator.SetTrigger(clip);
    }

    #region AnimationEvents    
    public void SetCage()
    {
      // Counterpart of GetCage: the cage module is given null instead of cagePoint.
      var cage = this.weaponModel.ModulesController.GetModule(ModuleSlot.Cage);
      if(cage == null)
      {
        return;
      }

      cage.PutIntoPoint(null);
    }

    public void ToLeftHand()
    {
      if(this.weaponModel == null)
      {
        return;
      }

      if(this.leftPoint == null)
      {
        return;
      }

      // The whole weapon model is reparented to the left hand point. Both the model and the point
      // are required.
      this.weaponModel.Transform.SetParent(leftPoint);
    }

    public void PlayWeaponAnimation(string triggerName)
    {
      if(this.weaponModel.Animator != null)
      {
        this.weaponModel.Animator.SetTrigger(triggerName);
      }
    }

    public void GetCage()
    {
      var cage = this.weaponModel.ModulesController.GetModule(ModuleSlot.Cage);
      if(cage == null)
      {
        return;
      }

      // The module's world pose is copied first. A HandPointPattern, when present, then overwrites
      // it with its local pose, so the pattern wins.
      if(cage.MovePointToModule)
      {
        this.cagePoint.position = cage.CurrentTransform.position;
        this.cagePoint.rotation = cage.CurrentTransform.rotation;
      }

      if(cage.HandPointPattern != null)
      {
        this.cagePoint.localPosition = cage.HandPointPattern.localPosition;
        this.cagePoint.localEulerAngles = cage.HandPointPattern.localEulerAngles;
      }

      cage.PutIntoPoint(this.cagePoint);
    }

    public void StartReload()
    {}

    public void DropCage()
    {
      var cage = this.weaponModel.ModulesController.GetModule(ModuleSlot.Cage);
      if(cage == null)
      {
        return;
      }

      // Adding a Rigidbody hands the cage's object to physics.
      cage.CurrentTransform.gameObject.AddComponent<Rigidbody>();
    }

    public void GetBolt()
    {
      var bolt = this.weaponModel.ModulesController.GetModule(ModuleSlot.Bolt);
      if(bolt == null)
      {
        return;
      }

      // boltPoint is aligned to the bolt's current pose before the bolt is attached, so the bolt
      // does not jump.
      this.boltPoint.position = bolt.CurrentTransform.position;
      this.boltPoint.rotation = bolt.CurrentTransform.rotation;

      bolt.PutIntoPoint(this.boltPoint);
    }

    public void SetBolt()
    {
      // This fetches the Bolt slot and releases it the same way SetCage releases the cage.
      var cage = this.weaponModel.ModulesController.GetModule(ModuleSlot.Bolt);
      if(cage == null)
      {
        return;
      }

      cage.PutIntoPoint(null);
    }

    // Animation Event
    public void EndReload()
    {
      // Subscribers hear that the reload is over first. The weapon then returns to the right hand
      // in first-person placement, and the bolt and cage are released last.
      this.Event(Message.AnimationResponse, AnimationType.Reload);
      this.weaponModel.SetParent(this.rightPoint, ModelPointType.FirstPerson);
      this.SetBolt();
      this.SetCage();
    }
    #endregion
  }
}
