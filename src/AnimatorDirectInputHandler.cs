/*
 * Turns raw input into animation requests for a directly controlled character. Start subscribes it
 * to StaticType.Input. Reaction stores axis values in movementVector and maps button presses to
 * AnimationRequest events sent to every subscriber. Each Update then sends a camera-relative
 * Movement message and an Aiming point taken from the main camera. While the character moves,
 * Update also turns this transform toward that point. The subscriber list is created on first use
 * and is shared by all of these sends.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor
{
    public class AnimatorDirectInputHandler : MonoBehaviour, IAnimatorHandler
    {
        /// <summary>
        /// Weapon stance toggled by Tab. It starts at the enum's default value, so the first press
        /// yields Hold unless that default already is Hold.
        /// </summary>
        AnimationState state;

        /// <summary>
        /// Raw input axes: x holds horizontal and z holds vertical, while y stays zero. Update
        /// reads it every frame.
        /// </summary>
        Vector3 movementVector = new Vector3();
        /// <summary>
        /// Cached by Update. Until it is found, no Movement or Aiming messages go out.
        /// </summary>
        IMainCamera mainCamera;
        Coroutine shootRoutine;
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
        /// <summary>
        /// Null and duplicate subscribers are ignored, so each subscriber receives a given Event
        /// only once.
        /// </summary>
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

        /// <summary>
        /// Dispatches in list order. Count is read on each pass, so a subscriber added during
        /// dispatch also gets this message.
        /// </summary>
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
                case Message.Hit:
                    Event(Message.AnimationRequest, AnimationType.Hit);
                    break;

                case Message.SpeedChanged:
                    break;
                case Message.Axis:
                {
                    // Vertical input is stored in z so that in Update it maps to the camera's
                    // forward axis.
                    switch (parameters.Get<Axis>(0))
                    {
                        case Axis.Horizontal:
                        {
                            movementVector.x = parameters.Get<float>(0);
                        } break;
                        case Axis.Vertical:
                        {
                            movementVector.z = parameters.Get<float>(0);
                        } break;
                    }
                } break;
                case Message.Button:
                {
                    switch (parameters.Get<ButtonKey>(0))
                    {
                        case ButtonKey.Use:
                        {
                            switch (parameters.Get<ButtonMode>(0))
                            {
                                case ButtonMode.Down:
                                {
                                    // Holding Use starts climbing with direction 1f, and releasing
                                    // it stops climbing with 0f.
                                    Event(Message.AnimationRequest, AnimationType.Climb, true, 1f);

                                } break;
                                case ButtonMode.Up:
                                {
                                    Event(Message.AnimationRequest, AnimationType.Climb, false, 0f);
                                } break;
                            }
                        } break;
                        case ButtonKey.Grenade:
                        {
                            switch (parameters.Get<ButtonMode>(0))
                            {
                                case ButtonMode.Down:
                                {
                                    Event(Message.AnimationRequest, AnimationType.Grenade, 1);

                                } break;
                                case ButtonMode.Up:
                                {
                                    Event(Message.AnimationRequest, AnimationType.Grenade, 0);

                                } break;
                            }

                        } break;
                            case ButtonKey.Fire1:
                            {
                                switch (parameters.Get<ButtonMode>(0))
                            {
                                case ButtonMode.Down:
                                {
                                    Event(Message.AnimationRequest, AnimationType.Shoot, 1);

                                } break;
                                case ButtonMode.Up:
                                {
                                    Event(Message.AnimationRequest, AnimationType.Shoot, 0);

                                } break;
                            }

                        } break;
                        case ButtonKey.Tab:
                        {
                            switch (parameters.Get<ButtonMode>(0))
                            {
                                case ButtonMode.Down:
                                {
                                    // Only the press counts: Hold becomes Prepare, any other state
                                    // becomes Hold, and the new state is sent as its integer
                                    // value.
                                    state = state == AnimationState.Hold ? AnimationState.Prepare : AnimationState.Hold;
                                    Event(Message.AnimationRequest, AnimationType.State, (int)state);
                                } break;
                            }

                        } break;
                        case ButtonKey.Reload:
                        {
                            switch (parameters.Get<ButtonMode>(0))
                            {
                                case ButtonMode.Down:
                                {
                                    // Reload is requested on press only; releasing the key sends
                                    // nothing.
                                    Event(Message.AnimationRequest, AnimationType.Reload, true);

                                } break;
                            }

                        } break;

                            case ButtonKey.Sit:
                            {
                                switch (parameters.Get<ButtonMode>(0))
                                {
                                    case ButtonMode.Down:
                                    {
                                        // Crouch lasts while Sit is held: a press sends true and a
                                        // release sends false.
                                        Event(Message.AnimationRequest, AnimationType.Crouch, true);

                                    }
                                    break;
                                    case ButtonMode.Up:
                                    {
                                        Event(Message.AnimationRequest, AnimationType.Crouch, false);
                                    }
                                    break;
                                }
                            }
                            break;
                            case ButtonKey.Jump:
                            {
                                switch (parameters.Get<ButtonMode>(0))
                                {
                                    // Jump presses are received but produce no request here.
                                    case ButtonMode.Down:
                                    break;
                                    case ButtonMode.Up:
                                    break;
                                }
                            }
                        break;
                    }
                } break;
            }
        }

        /// <summary>
        /// Lets another sender feed input to this handler by subscribing it there.
        /// </summary>
        public void SetSender(ISender sender)
        {
            sender.AddSubscriber(this);
        }

        public void SetPlayer(INetPlayer player) { }

        void Start()
	    {
            StaticType.Input.AddSubscriber(this);
        }

        /// <summary>
        /// Sends a one-frame shoot pulse: 0, then 1 after the end of the frame, then 0 after the
        /// next frame.
        /// </summary>
        IEnumerator ShootRoutine()
        {
            Event(Message.AnimationRequest, AnimationType.Shoot, 0);
            yield return new WaitForEndOfFrame();
            Event(Message.AnimationRequest, AnimationType.Shoot, 1);
            yield return new WaitForEndOfFrame();
            Event(Message.AnimationRequest, AnimationType.Shoot, 0);
        }

	    void Update()
	    {
            // Retries the lookup each frame until it returns a camera. The frame that finds it
            // still sends nothing.
            if (mainCamera == null)
            {
                mainCamera = StaticType.MainCamera.Instance<IMainCamera>();
                return;
            }

            // Input is turned into world space with the camera's orientation, so pushing up moves
            // along the camera's facing. The speed is the raw input length, e.g. x = 1 and z = 1
            // give about 1.41.
            Vector3 direction = mainCamera.Camera.transform.TransformDirection(movementVector);
            Event(Message.Movement, direction, movementVector.magnitude);

            Vector3 point = mainCamera.PointFromCamera;
            // The point is boxed into the event's argument array here, so zeroing its y below does
            // not change what subscribers received.
            Event(Message.Aiming, point);


            // Facing only changes while moving. The y of both points is zeroed, so the rotation is
            // about the vertical axis only.
            if (movementVector.magnitude > 0.1f)
            {
                Vector3 axis = transform.position;
                axis.y = 0;
                point.y = 0;
                transform.rotation = Quaternion.LookRotation(point - axis);
            }
        }
    }
}
