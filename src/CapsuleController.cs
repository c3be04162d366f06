/*
 * Resizes a capsule collider for crouching. Start subscribes to the IAnimatorHandler on the same
 * object, and each Crouch animation request switches the collider between crouch and normal height
 * and center.
 */
using UnityEngine;

namespace CyreLor
{
    public class CapsuleController : MonoBehaviour, ISubscriber
    {
        [SerializeField] CapsuleCollider collider;
        [SerializeField] float normalHeight = 1.8f;
        [SerializeField] float crouchHeight = 0.9f;
        [SerializeField] float normalCenterY = 0.9f;
        [SerializeField] float crouchCenterY = 0.45f;

        public string Description { get => "[CapsuleController] " + name; set => name = value; }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.AnimationRequest:

                    AnimationType type = parameters.Get<AnimationType>(0);
                    switch (type)
                    {
                        case AnimationType.Crouch:
                            // Index 0 counts only bool arguments: the flag sent after the type.
                            bool crouch = parameters.Get<bool>(0);
                            // Each center sits at half of its height, which keeps the capsule's
                            // bottom at local y 0: crouch gives 0.45 - 0.9/2 = 0, and normal gives
                            // 0.9 - 1.8/2 = 0.
                            if (crouch)
                            {
                                collider.height = crouchHeight;
                                collider.center = Vector3.up * crouchCenterY;
                            }
                            else
                            {
                                collider.height = normalHeight;
                                collider.center = Vector3.up * normalCenterY;
                            }
                            break;
                    }

                    break;
            }
        }

        private void Start()
        {
            // GetComponent returns null when the object has no IAnimatorHandler, and AddSubscriber
            // then throws NullReferenceException.
            GetComponent<IAnimatorHandler>().AddSubscriber(this);
        }

    }

}
