/*
 * First-person character controller built on PController. Button and Axis messages set a jump
 * state and a movement axis, and FixedUpdate turns them into a CharacterController move plus a
 * vertical jump step. IsMine decides whether the player takes control at start and on respawn, and
 * whether the weapon child is wired to Input and UI once the model is instantiated. Destroy
 * messages release control, and OnDestroy unsubscribes from Input and leaves the game manager if
 * one exists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class FPController : PController
    {
        #region COMPONENTS

        [SerializeField]
        private CharacterController character;
        [SerializeField]
        private Transform direction;
        [SerializeField]
        private float jump = 100f;
        private JumpState jumpState = JumpState.Land;

        #endregion


        #region UNITY METHODS

        protected override void Awake()
        {
            base.Awake();

            // Listens to a ModelSwitcher on the same object when one is present.
            if (GetComponent<ModelSwitcher>() != null)
            {
                GetComponent<ModelSwitcher>().AddSubscriber(this);
            }
        }

        protected override void Start()
        {
            base.Start();

            if (character == null)
            {
                Debug.LogError("SET rigidbody!!!", this);
                return;
            }

            if (direction == null)
            {
                Debug.LogError("SET direction!!!", this);
                return;
            }

            // Only the locally owned player takes control and listens to its HitPointsSystem.
            if (IsMine)
            {
                SetControlled(true);

                GetComponent<HitPointsSystem>().AddSubscriber(this);
            }
        }

        private void OnDestroy()
        {
            StaticType.Input.RemoveSubscriber(this);
            if (StaticType.GameManager.Exists())
            {
                StaticType.GameManager.Instance<IGameManager>().RemoveController(this);
            }
        }

        protected override void Update()
        {
            // The position that the AI reads, as the base Update keeps it.
            position = transform.position;
            if (character == null)
            {
                return;
            }

            if (direction == null)
            {
                return;
            }

            // The AI is ticked only once both the controller and direction fields are set.
            if (ai != null)
            {
                ai.Update();
            }
        }
        #endregion


        #region CHARACTER CONTROLLER

        protected override void CalculateMovement()
        {
            // Normalising keeps diagonal input from being faster: (1, 0, 1) becomes about (0.71,
            // 0, 0.71) before it is scaled by speed.current.
            movement = axis.normalized;
            movement *= speed.current;
            movement = direction.TransformDirection(movement);
            // The y is cut after rotating into the direction's space, so pitch does not lift the
            // player. With direction pitched 45° down, forward input at speed 5 leaves about 3.54
            // of horizontal speed.
            movement.y = 0f;
        }
        private void FixedUpdate()
        {
            Move(Time.fixedDeltaTime);
            Jump(Time.fixedDeltaTime);
        }

        protected override void Move(float deltaTime)
        {
            CalculateMovement();// //направление движения
            // SimpleMove takes a velocity in units per second and applies gravity itself.
            character.SimpleMove(movement);
        }
        private void Jump(float deltaTime)
        {
            // States run Start, then Air once off the ground, then Land on touching ground again.
            // The landing check comes before the move, so it uses the grounded result from the
            // previous step.
            if (jumpState == JumpState.Air && character.isGrounded)
            {
                jumpState = JumpState.Land;
            }

            if (jumpState == JumpState.Land)
            {
                return;
            }
            
            // Each non-Land step lifts by jump × deltaTime, e.g. 100 × 0.02 = 2 units per physics
            // step.
            character.Move(Vector3.up * jump * deltaTime);

            if (jumpState == JumpState.Start && !character.isGrounded)
            {
                jumpState = JumpState.Air;
            }
        }

        #endregion


        #region REACTION

        /// <summary>
        /// Handles every case itself without calling base.Reaction.
        /// </summary>
        public override void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.Button:

                    switch (parameters.Get<ButtonKey>())
                    {
                        case ButtonKey.Jump:
                            if (parameters.Get<ButtonMode>() == ButtonMode.Down)
                            {
                                jumpState = JumpState.Start;
                            }
                            break;

                        case ButtonKey.Sit:
                            if (parameters.Get<ButtonMode>() == ButtonMode.Down)
                            {
                                // Crouch toggles height between 1 and 2; any other height goes to
                                // 1 first.
                                if (character.height == 1)
                                {
                                    character.height = 2;
                                }
                                else
                                {
                                    character.height = 1;
                                }
                            }
                            break;

                        default:
                            break;
                    }
                    break;

                case Message.Axis:
                    Dictionary<int, float> data = parameters.Get<Dictionary<int, float>>();
                    // TryGetValue writes 0 when a key is missing, so an absent key 0 or 1 stops
                    // movement on that axis.
                    data.TryGetValue(0, out axis.x);
                    data.TryGetValue(1, out axis.z);
                    break;

                case Message.ModelInstantiated:
                    Debug.LogWarning("type == Message.ModelInstantiated");

                    if (IsMine)
                    {
                        StaticType.Input.AddSubscriber(GetComponentInChildren<IWeaponBehaviour>());
                        StaticType.UI.AddSubscriber(GetComponentInChildren<IWeaponBehaviour>());
                        GetComponentInChildren<IWeaponBehaviour>().PerformerId = NetPlayer.Sync.ViewID;
                    }
                    break;

                case Message.Destroy:
                    SetControlled(false);
                    break;

                case Message.Respawn:
                    if (IsMine)
                    {
                        SetControlled(true);
                    }
                    break;

                default:
                    break;
            }
        }

        #endregion
    }
}
