/*
 * A MonoBehaviour that subscribes to a HitPointsSystem and turns its messages into Animator
 * changes. Destroy sets Dead, Hit pulses a Hit bool for 0.2 seconds, Movement sets Speed and
 * Angle, and Aiming turns the root. Init fetches the components from the same GameObject. Start
 * subscribes and OnDestroy unsubscribes, so the hit points reference must be present by Start.
 */
using System.Collections;
using UnityEngine;

namespace CyreLor
{
  public class AnimatorSystemSimple : MonoBehaviour, ISubscriber
  {
    [SerializeField] private Animator animator;
    [SerializeField] private HitPointsSystem hitPointsSystem;
    [SerializeField] private Transform root;
    [SerializeField] private float angularSpd = 2f;

    #region Interface implementation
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
    #endregion

    public void Init()
    {
      // Init overwrites any inspector-assigned hitPointsSystem and animator with what GetComponent
      // finds. root is filled only when it is empty.
      this.hitPointsSystem = this.GetComponent<HitPointsSystem>();
      this.animator = this.GetComponent<Animator>();

      if(this.root == null)
      {
        this.root = this.GetComponent<Transform>();
      }
    }

    private void Start()
    {
      // Without a hit points system nothing subscribes, and this component then never receives a
      // message.
      if (this.hitPointsSystem == null)
      {
        Debug.Log(this.name + "hitPointsSystem == null!", this);
        return;
      }

      this.hitPointsSystem.AddSubscriber(this);
    }

    private void OnDestroy()
    {
      // If there is no hit points system there is nothing to unsubscribe from.
      if (this.hitPointsSystem == null)
      {
        return;
      }

      this.hitPointsSystem.RemoveSubscriber(this);
    }

    private void Death()
    {
      if (this.animator == null)
      {
        Debug.Log(this.name + "animator == null!", this);
      }
      this.animator.SetBool("Dead", true);
    }

    #region ISubscriber implementation      
    public void Reaction(Message type, params object[] parameters)
    {
      switch (type)
      {
        case Message.Destroy:
          {
            this.Death();
            break;
          }

        case Message.Hit:
          {
            this.Hit();
            break;
          }

        case Message.Movement:
          {
            // A Movement message is expected to carry a Vector3 direction and a float speed, both
            // read through Get.
            this.Move(parameters.Get<Vector3>(0), parameters.Get<float>(0));
            break;
          }

        case Message.Aiming:
          {
            this.Aim(parameters.Get<Vector3>(0));
            break;
          }

        // Any other message is ignored.
        default:
          {
            break;
          }
      }
    }

    private void Move(Vector3 direction, float speed)
    {
      direction.y = 0;
      var angle = this.root.forward.AngleSigned(direction, Vector3.up);
      this.animator.SetFloat("Speed", speed);
      // At speed 0.1 or below, Angle keeps the last moving value.
      if (speed > 0.1f)
      {
          this.animator.SetFloat("Angle", angle);
      }
    }

    private void Aim(Vector3 point)
    {
      var direction = point - this.root.position;
      direction.y = 0;
      this.root.rotation = Quaternion.Slerp(this.root.rotation, Quaternion.LookRotation(direction), this.angularSpd * Time.deltaTime);
    }

    private void Hit()
    {
      this.StartCoroutine(this.SetAnimatorBoolOnTime("Hit", 0.2f));
    }
    #endregion

    /// <summary>
    /// Sets the bool true, waits timer seconds and then clears it. If two hits arrive within the
    /// timer, the first coroutine clears the bool while the second is still waiting.
    /// </summary>
    private IEnumerator SetAnimatorBoolOnTime(string value, float timer)
    {
      this.animator.SetBool(value, true);
      yield return new WaitForSeconds(timer);
      this.animator.SetBool(value, false);
    }
  }
}
