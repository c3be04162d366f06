/*
 * Player controller that moves a Rigidbody from the computed movement while a separate
 * interpolator object, which carries the visual model, trails it on X and Z. Start creates the
 * interpolator and sets up the animator before the base Start runs. Update moves the body, then
 * gives the animator a blend value and an aim point. On destroy it unsubscribes, leaves the game
 * manager if one exists, and destroys the interpolator.
 */
using UnityEngine;

namespace CyreLor
{
    public class TopDownPController : PController, IAnimatorHandler
    {
        [SerializeField] private Transform direction = null;
        [SerializeField] private CharacterController characterController;
        private bool started;
        private Transform interpolator;
        protected CharacterController CharacterController
        {
            get
            {
                // Built on first access with a capsule 3 units tall, radius 1, centered 1.5 up; it
                // disables the CapsuleCollider and makes the Rigidbody kinematic.
                if (this.characterController == null)
                {
                    this.characterController = this.gameObject.GetOrAdd<CharacterController>();
                    this.characterController.center = Vector3.up * 1.5f;
                    this.characterController.height = 3;
                    this.characterController.radius = 1;
                    this.GetComponent<CapsuleCollider>().enabled = false;
                    this.Rigidbody.isKinematic = true;
                }
                return this.characterController;
            }
        }

        public override bool IsMine { get => isMine; set => isMine = value; }

        protected override void Start()
        {
            if (this.direction == null && this.transform != null)
            {
                this.direction = this.transform;
            }
            rigidbody = this.GetComponent<Rigidbody>();

            // Reading Interpolator creates the object, which has to happen before the next line
            // reads the interpolator field.
            this.Interpolator.transform.position = this.gameObject.transform.position;
            this.interpolatorPosition = interpolator.position;
            if (this.AnimatorSystem != null)
            {
                this.AnimatorSystem.PController = this;
                this.AnimatorSystem.InitSimple(this);
            }
            base.Start();
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.Input, this);
            if (StaticType.GameManager.Exists())
            {
                StaticType.GameManager.Instance<IGameManager>().RemoveController(this);
            }
            if (interpolator != null)
            {
                Destroy(interpolator.gameObject);
            }
        }

        protected override void Update()
        {
            base.Update();
            float deltaTime = Time.deltaTime;
            Move(deltaTime);
            Gravity(deltaTime);
            float sqrMagniture = GetSqrMagniture(this.axis);
            // started turns true on the first frame with any XZ axis input and is never reset
            // here.
            if (!started)
            {
                started = sqrMagniture > 0;
            }



            // Below minimum speed the blend is the input's squared magnitude, capped at 0.4: input
            // (0.3,0) gives 0.09, and (0.5,0.5) gives 0.4. Otherwise the blend is 1 once started
            // and 0 before.
            this.animatorSystem.Move(this.movement, speed.current < speed.min ? Mathf.Min(sqrMagniture, 0.4f) : (started ? 1 : 0));
            if (GetSqrMagniture(this.velocity) > 0)
            {
                // The aim point is one velocity step ahead on XZ and changes only while moving, so
                // the last aim stays when the player stops.
                aim.x = position.x + velocity.x;
                aim.z = position.z + velocity.z;
                this.animatorSystem.Aim(aim);
            }
        }

        private float GetSqrMagniture(Vector3 vector)
        {
            float x = vector.x;
            float z = vector.z;
            return x * x + z * z;
        }

        /// <summary>
        /// Left empty, so no gravity is applied; Move also sets movement.y to zero.
        /// </summary>
        protected override void Gravity(float deltaTime)
        {
        }

        public Transform Interpolator
        {
            get 
            {
                if (this.interpolator == null)
                {
                    this.interpolator = new GameObject("interpolator").transform;
                    this.interpolator.position = this.gameObject.transform .position;
                    // The model is moved under the interpolator at local zero, so it follows the
                    // smoothed object, not the body.
                    this.Model.transform.SetParent(interpolator, false);
                    this.Model.transform.localPosition = Vector3.zero;
                    // Only the locally owned controller gets a sphere collider of radius 3.5 on
                    // the PlayerObstacle layer.
                    if (this.IsMine)
                    {
                        SphereCollider sphereCollider = interpolator.gameObject.AddComponent<SphereCollider>();
                        sphereCollider.radius = 3.5f;
                        this.interpolator.gameObject.layer = LayerMask.NameToLayer("PlayerObstacle");
                    }

                }
                return interpolator;
            }
        }

        [SerializeField] private Vector3 aim = new Vector3();
        private Vector3 interpolatorPosition;

        public override GameObject Model => ColliderInfo.Model;

        protected override void Move(float deltaTime)
        {
            {
                CalculateMovement();
                this.movement.y = 0;
                this.rigidbody.velocity = this.movement;

                // Each axis closes deltaTime*5 of the gap per frame, about 8 percent at 60 fps; Y
                // keeps its creation value.
                this.interpolatorPosition.x = Mathf.LerpUnclamped(interpolatorPosition.x, position.x, deltaTime * 5);
                this.interpolatorPosition.z = Mathf.LerpUnclamped(interpolatorPosition.z, position.z, deltaTime * 5);
                this.interpolator.position = interpolatorPosition;
                this.velocity.x = movement.x;
                this.velocity.z = movement.z;
            }
        }
    }
}
