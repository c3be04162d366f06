/*
 * Applies IK elements of the configured type on every IK pass of the Animator. The ikActive switch
 * gates all of them. Start collects the elements from a child IModel, and a ModelInstantiated
 * message replaces them with the new model's elements. A Reload AnimationRequest switches the
 * left-hand elements off for three seconds so the hand can follow the animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace CyreLor
{
  /// <summary>
  /// Because an Animator is required, Start's GetComponent fallback always finds one on this
  /// object.
  /// </summary>
  [RequireComponent(typeof(Animator))]
  public class IKController : MonoBehaviour, ISubscriber, IIKController
  {
    [SerializeField] private IKType type = IKType.ThirdPerson;
    [SerializeField] protected Animator animator;
    [SerializeField] private bool ikActive = false;

    private List<IIKElement> elements = null;

    private List<IIKElement> Elements
    {
      get
      {
        if(this.elements == null)
        {
          this.elements = new List<IIKElement>();
        }

        return this.elements;
      }
    }

    #region Interface Implementation ISubscriber <i>
    public string Description {
      get
      {
        return "[IKController] " + this.name;
      }
      set
      {
        this.name = value;
      }
    }

    public virtual void Reaction(Message message, params object[] parameters)
    {
      switch (message)
      {
        case Message.ModelInstantiated:
        {
          Debug.Log("ModelInstantiated");
          var model = parameters.Get<IModel>(0);
          if(model != null)
          {
            // A model with no IK elements leaves the current list in place instead of clearing it.
            if(model.IKElements.Length > 0)
            {
              this.Elements.Clear();
              this.Elements.AddRange(model.GetIKByType(this.type));
            }
          }

          break;
        }
        
        case Message.AnimationRequest:
        {
          Debug.Log("AnimationRequest");
          var animationType = parameters.Get<HandsAnimationType>(0);
          switch (animationType)
          {
            case HandsAnimationType.Reload:
            {
              // Only Reload is handled, and it only releases the left hand.
              this.StartCoroutine(this.ReloadingCoroutine(AvatarIKGoal.LeftHand));
              break;
            }
          }

          break;
        }
      }
    }
    #endregion

    /// <summary>
    /// Every element for the goal is re-enabled after the wait, including any that were already
    /// inactive before. The re-enable acts on whichever list is current at that moment.
    /// </summary>
    private IEnumerator ReloadingCoroutine(AvatarIKGoal goal)
    {
      for (var i = 0; i < this.Elements.Count; i++)
      {
        if(this.Elements[i].Goal == goal)
        {
          this.Elements[i].Active = false;
        }
      }

      yield return new WaitForSeconds(3f);
      
      for (var i = 0; i < this.Elements.Count; i++)
      {
        if(this.Elements[i].Goal == goal)
        {
          this.Elements[i].Active = true;
        }
      }
    }

    private void Start()
    {
      if(this.animator == null)
      {
        this.animator = this.GetComponent<Animator>();
      }

      var model = this.GetComponentInChildren<IModel>();
      if(model != null)
      {
        if(model.IKElements.Length > 0)
        {
          this.Elements.Clear();
          this.Elements.AddRange(model.GetIKByType(this.type));
        }
      }
    }

    /// <summary>
    /// Unity calls this during the IK pass of layers that have IK enabled. Every element is
    /// visited, so inactive ones get their weights set to zero rather than left as they were.
    /// </summary>
    private void OnAnimatorIK()
    {
      if(this.animator == null)
      {
        return;
      }
      
      for (var i = 0; i < this.Elements.Count; i++)
      {
        this.Elements[i].Enable(this.animator, this.ikActive);
      }
    }
  }
}
