/*
 * Forwards animation messages to one of several interchangeable animation logic objects, chosen by
 * logicType. Awake builds the logic object and caches the sibling IAnimatorHandler and a Renderer
 * from this object or its children. Start subscribes this component to that handler and to the
 * main camera. It then initialises the logic with this component, the animator, the root,
 * angularSpd, PController and the legacy Animation. Reaction unpacks each message or
 * AnimationRequest and calls the matching logic method.
 */
using System.Collections;
using UnityEngine;

namespace CyreLor
{
    public class AnimatorSystemBase : MonoBehaviour, ISubscriber {
        [SerializeField] private Animator animator;
        [SerializeField] private Animation animation;
        [SerializeField] private Transform root;
        [SerializeField] private Transform aimingPoint;

        IMainCamera mainCamera;

        /// <summary>
        /// Inactive children are included in the search. Aim uses this renderer's visibility to
        /// decide whether to skip aiming.
        /// </summary>
        new Renderer renderer;
        IAnimatorHandler animatorHandler;
        IAnimatorLogic animatorLogic;

        [SerializeField] private float angularSpd = 2;
        /// <summary>
        /// Changing this in the inspector has no effect until Init runs again, for example through
        /// the LogicType setter.
        /// </summary>
        [SerializeField] private AnimatorLogicType logicType = AnimatorLogicType.RifleAnimsetPro;
        public AnimatorLogicType LogicType
        {
            get
            {
                return logicType;
            }

            set
            {
                // Changing the logic type rebuilds the logic object and initialises the new one.
                logicType = value;
                Init();
                // Uses the stored PController, so a controller set earlier carries over to the new
                // logic.
                animatorLogic.Init(this, Animator, Root, angularSpd, PController, animation);
            }
        }

        public Transform AimingPoint {
            get {
                // Falls back to Root when unassigned, and the fallback is kept in the field.
                if (aimingPoint == null)
                {
                    aimingPoint = Root;
                }
                return aimingPoint;
            }
        }
        
        public Transform Root
        {
            get
            {
                if (root == null)
                {
                    root = GetComponent<Transform>();
                }
                return root;
            }
        }

        public Animator Animator
        {
            get
            {
                // Searches this object and then its children, so the Animator may sit on a child
                // model. The result is cached.
                if(animator == null)
                {
                    animator = GetComponentInChildren<Animator>();
                }
                return animator;
            }
        }

        /// <summary>
        /// Read by Start, so it must be assigned before then to reach the logic's Init. A value set
        /// later only arrives through LogicType or InitSimple.
        /// </summary>
        public PController PController { get; set; }

        public string Description { get { return "[AnimatorSystemBase] " + gameObject.name; } set { gameObject.name = value; } }
        public void PlayFootStepAudio()
        {

        }

        /// <summary>
        /// Runs before Start, so the logic exists when Start initialises it and before any
        /// subscription can deliver a message.
        /// </summary>
        void Awake()
        {
            Init();
            renderer = GetComponentInChildren<Renderer>(true);
        }
        /// <summary>
        /// Passes only the controller to the logic. The logic object exists only after Init has
        /// run.
        /// </summary>
        public void InitSimple(PController pController) {
            animatorLogic.Init(pController);
        }
        /// <summary>
        /// Each call creates a fresh logic object. A logicType with no case here leaves the
        /// previous object in place, or null on the first call.
        /// </summary>
        public void Init()
        {
            animatorHandler = GetComponent<IAnimatorHandler>();
            if (root == null)
            {
                root = GetComponent<Transform>();
            }

            switch (logicType)
            {
                case AnimatorLogicType.RifleAnimsetPro:
                    {
                        animatorLogic = new AnimatorAnimsetPro();
                    }
                    break;
                case AnimatorLogicType.ToonSoldiers:
                    {
                        animatorLogic = new AnimatorToonSoldiers();
                    }
                    break;
                case AnimatorLogicType.SimplePack:
                    {
                        animatorLogic = new AnimatorSimplePack();
                    }
                    break;
                case AnimatorLogicType.Animation:
                    {
                        animatorLogic = new AnimatorAnimation();
                    }
                    break;
          
            }
            mainCamera = StaticType.MainCamera.Instance<IMainCamera>();
        }

        void Start()
        {
             // The handler is optional. Without one, no input-driven messages arrive through it.
             if(animatorHandler != null) {
                animatorHandler.AddSubscriber(this);
            }
          
            // The Animator and Root getters resolve their fallbacks on this call if nothing was
            // assigned.
            animatorLogic.Init(this, Animator, Root, angularSpd, PController, animation);

            StaticType.MainCamera.AddSubscriber(this);
        }

        /// <summary>
        /// Undoes both subscriptions made in Start.
        /// </summary>
        void OnDestroy()
        {
            if (animatorHandler != null) {
                animatorHandler.RemoveSubscriber(this);
            }

            StaticType.MainCamera.RemoveSubscriber(this);
        }

        /// <summary>
        /// Respawn and Death arrive either as their own messages or as AnimationRequest types, and
        /// both paths end here.
        /// </summary>
        void Respawn() {
            Debug.Log(name + " Respawn", this);
            animatorLogic.Respawn();
        }

        void Death()
        {
            Debug.Log(name + " Death", this);
            animatorLogic.Death();
        }

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                // ZoomPercent is accepted and ignored.
                case Message.ZoomPercent :
                    {
                        
                    }
                    break;
                case Message.Respawn:
                    {
                        Respawn();
                    }
                    break;
                case Message.Destroy:
                    {
                        Death();
                    }
                    break;

                case Message.Movement:
                {
                    Move(parameters.Get<Vector3>(0), parameters.Get<float>(0));
                }
                break;
                case Message.Aiming:
                {
                    Aim(parameters.Get<Vector3>(0));
                }
                break;
                case Message.WeaponUsed:
                {
                    // Every WeaponUsed message selects weapon 1.
                    SetWeapon(1);
                }
                break;

                case Message.AnimationRequest:
                    {
                        // Each request type reads its own argument types, matching what the
                        // handlers send. For example, Climb takes a bool and a float, and Jump
                        // takes an int phase.
                        switch (parameters.Get<AnimationType>(0))
                        {
                           
                            case AnimationType.Climb:
                                {
                                    Climb(parameters.Get<bool>(0), parameters.Get<float>(0));
                                }
                                break;
                            case AnimationType.Grenade:
                                {
                                    Grenade(parameters.Get<int>(0));
                                }
                                break;
                            case AnimationType.Shoot:
                                {
                                    Shoot(parameters.Get<int>(0));
                                }
                                break;
                            case AnimationType.State:
                                {
                                    State(parameters.Get<int>(0));
                                }
                                break;
                            case AnimationType.Aiming: {
                                    Aim(parameters.Get<Vector3>(0));
                                }
                                break;
                            case AnimationType.Crouch: {
                                    Crouch(parameters.Get<bool>(0));
                            }
                            break;
                            case AnimationType.Reload:
                                {
                                    Reload(parameters.Get<bool>(0));
                                }
                                break;
                            case AnimationType.Death: {
                                    Death();
                                }
                                break;
                            case AnimationType.Respawn: {
                                    Respawn();
                                }
                                break;
                            case AnimationType.Jump: {
                                    Jump(parameters.Get<int>(0));
                                }
                                break;
                            case AnimationType.Hit: {
                                    Hit();
                                }
                                break;
                        }
                    }
                 break;
            }
        }

        /// <summary>
        /// Each of these wrappers hands one request straight to the current logic object.
        /// </summary>
        void Climb(bool enable, float direction) {
            animatorLogic.Climb(enable, direction);
        }

        void Grenade(int state) {
            animatorLogic.Grenade(state);
        }

        void Shoot(int state) {
            animatorLogic.Shoot(state);
        }

        void State(int state) {
            animatorLogic.State(state);
        }

        void Reload(bool value) {
            animatorLogic.Reload(value);
        }

        void SetWeapon(int weapon) {
            animatorLogic.SetWeapon(weapon);
        }


        public void Move(Vector3 direction, float speed)
        {
            animatorLogic.Move(direction, speed);
        }

        public void Aim(Vector3 point)
        {
            // The point is stored first, so the gizmo tracks it even while aiming is skipped.
            this.point = point;
            // Aiming is skipped while no camera renders the model.
            if(renderer.isVisible == false)
            {
                return;
            }
            animatorLogic.Aim(point);
        }

        void Hit()
        {
            animatorLogic.Hit();
        }

        /// <summary>
        /// Sets the animator bool for timer seconds. Logic classes run it with this component's
        /// StartCoroutine, since a plain class cannot start coroutines itself.
        /// </summary>
        public IEnumerator SetAnimatorBoolOnTime(string value, float timer)
        {
            Animator.SetBool(value, true);
            yield return new WaitForSeconds(timer);
            Animator.SetBool(value, false);
        }
        
        void Crouch(bool value) {
            animatorLogic.Crouch(value);
        }

        void Jump(int jumpState)
        {
            animatorLogic.Jump(jumpState);
        }

        /// <summary>
        /// Last aim point, serialized so that it shows in the inspector.
        /// </summary>
        [SerializeField] Vector3 point = new Vector3();

        void OnDrawGizmos() {
            Gizmos.color = Color.magenta;
            // A magenta sphere of radius 0.5 marks the last aim point in the scene view.
            Gizmos.DrawWireSphere(point, 0.5f);
        }
    }
}
