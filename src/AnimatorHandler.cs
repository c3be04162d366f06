/*
 * Relays player input and game events to subscribers as animation requests, and runs the
 * character's jump on its Rigidbody. Reaction turns button, axis, speed, weapon, hit and destroy
 * messages into AnimationRequest events, and forwards incoming AnimationRequest messages
 * unchanged. FixedUpdate sends a Movement message every physics step. Outside a jump's rise, it
 * also pushes the body down whenever the body is above the ground. JumpCoroutine sets the jump
 * flag that suspends that push, and jumpHit and jumpRoutine are shared by the coroutine,
 * FixedUpdate and the gizmo drawing.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;

namespace CyreLor
{
    public class AnimatorHandler : MonoBehaviour, IAnimatorHandler
    {
        /// <summary>
        /// Layers hit by the ground raycasts. When left at zero, Start fills in the Default and
        /// Terrain layers.
        /// </summary>
        [SerializeField] LayerMask jumpMask = 0;
        /// <summary>
        /// Used as the upward push on each physics step of a rise and, multiplied by 1.2, as the
        /// downward push while airborne.
        /// </summary>
        [SerializeField] float jumpForce = 250;
        [SerializeField] ForceMode jumpMode = ForceMode.Acceleration;
        [SerializeField] float jumpHeight = 1.5f;
        
        /// <summary>
        /// Speed multiplier taken from the integer value of the last SpeedState received. It stays
        /// 0 until one arrives, so Movement speed is 0 until then.
        /// </summary>
        float currentSpeed;
        Rigidbody rigidbody;
        Coroutine jumpRoutine;
        RaycastHit jumpHit = new RaycastHit();

        AnimationState state;
        Coroutine shootRoutine;
        /// <summary>
        /// True only during the rising part of a jump. While it is set, FixedUpdate adds no
        /// downward force.
        /// </summary>
        bool jump;
        bool crouch;

        Vector3 axis = new Vector3();
      
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        List<ISubscriber> subscribers;
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                return;
            }

            if (Subscribers.Contains(subscriber))
            {
                return;
            }
            Subscribers.Add(subscriber);
        }
       
        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        public string Description { get { return "[AnimatorHangler] " + gameObject.name; } set { gameObject.name = value; } }
        
        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.AnimationRequest:
                    {
                        // Requests from another handler are passed on as they are, so this
                        // component can sit between an input source and the animation system.
                        Event(message, parameters);
                    } break;
                case Message.WeaponUsed:
                {
                    // A new shot stops the running pulse first, so two pulses never interleave
                    // their 0 and 1 requests.
                    if (shootRoutine != null) {
                        StopCoroutine(shootRoutine);
                    }
                    shootRoutine = StartCoroutine(ShootRoutine());
                }
                break;
                case Message.Destroy:
                   {
                    Event(Message.AnimationRequest, AnimationType.Death);

                }
                break;
                case Message.Hit:
                {
                    Event(Message.AnimationRequest, AnimationType.Hit);
                }
                break;

                case Message.SpeedChanged:
                    {
                        // The enum's underlying number becomes the multiplier, e.g. a state whose
                        // value is 2 doubles the Movement speed.
                        currentSpeed = (int)parameters.Get<SpeedState>(0);
                    }
                    break;
                case Message.Axis:
                    {
                        switch (parameters.Get<Axis>(0))
                        {
                            case Axis.Horizontal:
                                {
                                    axis.x = parameters.Get<float>(0);
                                }
                                break;
                            case Axis.Vertical:
                                {
                                    axis.z = parameters.Get<float>(0);
                                }
                                break;
                        }
                    }
                    break;
                case Message.Button:
                    {
                        switch (parameters.Get<ButtonKey>(0))
                        {
                            case ButtonKey.Grenade:
                                {
                                    switch (parameters.Get<ButtonMode>(0))
                                    {
                                        case ButtonMode.Down:
                                            {
                                                Event(Message.AnimationRequest, AnimationType.Grenade, 1);
                                            }
                                            break;
                                        case ButtonMode.Up:
                                            {
                                                Event(Message.AnimationRequest, AnimationType.Grenade, 0);
                                            }
                                            break;
                                    }
                                }
                                break;
                          
                            case ButtonKey.Tab:
                                {
                                    switch (parameters.Get<ButtonMode>(0))
                                    {
                                        case ButtonMode.Down:
                                            {
                                                state = state == AnimationState.Hold ? AnimationState.Prepare : AnimationState.Hold;
                                                Event(Message.AnimationRequest, AnimationType.State, (int)state);
                                            }
                                            break;
                                    }
                                }
                                break;
                            case ButtonKey.Sit:
                                {
                                    switch (parameters.Get<ButtonMode>(0))
                                    {
                                        case ButtonMode.Down:
                                            {
                                                // Each Sit press flips crouch and sends the new
                                                // value, rather than tracking whether the key is
                                                // held.
                                                crouch = !crouch;
                                                Event(Message.AnimationRequest, AnimationType.Crouch, crouch);
                                            }
                                            break;
                                    }
                                }
                                break;
                            case ButtonKey.Jump:
                                {
                                    switch (parameters.Get<ButtonMode>(0))
                                    {
                                        case ButtonMode.Down:
                                            {
                                                // A jump already in progress blocks a new one, and
                                                // the return leaves Reaction at once.
                                                if (jumpRoutine != null) {
                                                    return;
                                                }
                                                jumpRoutine = StartCoroutine(JumpCoroutine());
                                            }
                                            break;
                                    
                                    }
                                }
                                break;
                        }
                    }
                    break;
            }
        }
        void Start()
        {
            rigidbody = GetComponent<Rigidbody>();
            if (jumpMask == 0)
            {
                // Builds a bit mask with one bit for each named layer.
                jumpMask = (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Terrain"));
            }
        }

        /// <summary>
        /// One-frame shoot pulse: 0, then 1 after the end of the frame, then 0 after the next
        /// frame.
        /// </summary>
        IEnumerator ShootRoutine()
        {
            Event(Message.AnimationRequest, AnimationType.Shoot, 0);
            yield return new WaitForEndOfFrame();
            Event(Message.AnimationRequest, AnimationType.Shoot, 1);
            yield return new WaitForEndOfFrame();
            Event(Message.AnimationRequest, AnimationType.Shoot, 0);
        }

        private void OnDestroy()
        {
        }

        public void SetSender(ISender sender)
        {
            sender.AddSubscriber(this);
        }

        public void SetPlayer(INetPlayer player)
        {
            
        }

        void FixedUpdate()
        {
            Vector3 movementAxis = axis;
            // The axis is sent in world axes without camera conversion, and its length is clamped
            // to 1 before scaling. For example, (1,0,1) gives the full currentSpeed and (0.5,0,0)
            // gives half of it.
            Event(Message.Movement, movementAxis, Mathf.Clamp01(movementAxis.magnitude) * currentSpeed);

            if (jump == false)
            {
                // Default used when the ray hits nothing within 5 units, which counts as airborne.
                float jumpDistance = 5f;

                // The ray starts 1 unit above the position. Standing on the ground therefore gives
                // a distance of about 1, and the 1.2 threshold allows 0.2 units of clearance.
                if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out jumpHit, 5, jumpMask))
                {
                    jumpDistance = jumpHit.distance;
                }

                if (jumpDistance > 1.2f) {

                    // Extra downward force pulls an airborne body back toward the ground. With
                    // jumpForce 250, it is 300 per step.
                    rigidbody.AddForce(Vector3.down * jumpForce * 1.2f, jumpMode);
                } 
            }
        }

        IEnumerator JumpCoroutine()
        {
            // Phase 0 is requested one frame before the rise begins.
            Event(Message.AnimationRequest, AnimationType.Jump, 0);
            yield return null;
            float distance = 0;

            // From here on, FixedUpdate stops pushing down until the rise ends.
            jump = true;
            float startY = transform.position.y;

            // If the body is blocked and stops rising before jumpHeight, this loop ends early.
            while (transform.position.y - startY < jumpHeight)
            {
                // Height is compared on each physics step against the previous rigidbody position.
                float lastY = rigidbody.position.y;
                rigidbody.AddForce(Vector3.up * jumpForce, jumpMode);
                yield return new WaitForFixedUpdate();
                if (rigidbody.position.y <= lastY)
                {
                    break;
                }
            }

            // Phase 1 marks the fall. Clearing jump lets the downward push resume.
            Event(Message.AnimationRequest, AnimationType.Jump, 1);
            // Primed above 1.2 so the landing loop runs at least once, e.g. 2.5 with jumpHeight
            // 1.5.
            distance = 1f + jumpHeight;
            jump = false;
            // Polls the ground on each physics step until it is within 0.2 units below the feet. A
            // missed ray keeps the previous distance.
            while (distance > 1.2f) {
                if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out jumpHit, 5, jumpMask))
                {
                    distance = jumpHit.distance;
                }
                yield return new WaitForFixedUpdate();
            }
            // Phase 2 marks landing, and -1, sent 0.05 s later, ends the jump. Clearing
            // jumpRoutine lets the next Jump press start a new jump.
            Event(Message.AnimationRequest, AnimationType.Jump, 2);
            yield return new WaitForSeconds(0.05f);
            Event(Message.AnimationRequest, AnimationType.Jump, -1);
            jumpRoutine = null;
        }

        void OnDrawGizmos() {
            // Draws only while a jump runs, from the body to the last ground hit.
            if (jumpRoutine != null) {
                Debug.DrawLine(transform.position, jumpHit.point, Color.yellow);
            }
        }
    }
}
