/*
 * Drives a Unity Animator from hit-point and movement messages. Start subscribes it to the
 * HitPointsSystem, and OnDestroy removes it again. Reaction maps Destroy to the IsDead bool, Hit
 * to a short IsHit1 pulse, and Movement to the Speed and Angle floats. It also maps Aiming to
 * turning the root and setting the aim angles.
 */
using System.Collections;
using UnityEngine;

namespace CyreLor {
public class AnimatorSystem : MonoBehaviour, ISubscriber
    {
        [SerializeField] private Animator animator;
        [SerializeField] private HitPointsSystem hitPointsSystem;
        [SerializeField] private Transform root;

        [SerializeField] private float angularSpd = 2;

        public string Description { get { return gameObject.name; } set { gameObject.name = value; } }
        /// <summary>
        /// Fills the fields from components on this object. Root is only replaced when it is unset.
        /// </summary>
        public void Init()
        {
            hitPointsSystem = GetComponent<HitPointsSystem>();
            animator = GetComponent<Animator>();
            if (root == null)
            {
                root = GetComponent<Transform>();
            }
        }

        void Start()
        {
            // Without a HitPointsSystem no subscription is made, so Destroy and Hit messages from
            // it never arrive.
            if (hitPointsSystem == null)
            {
                Debug.Log(name + "hitPointsSystem == null!", this);
                return;
            }

            hitPointsSystem.AddSubscriber(this);
        }

        void OnDestroy()
        {
            if (hitPointsSystem == null)
            {
                return;
            }

            hitPointsSystem.RemoveSubscriber(this);
        }

        void Death()
        {
            if (animator == null)
            {
                Debug.Log(name + "animator == null!", this);
                return;
            }

            animator.SetBool("IsDead", true);
        }

        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.Destroy:
                    Death();
                    break;
                case Message.Hit:
                     Hit();
                    break;
                case Message.Movement:
                    Move(parameters.Get<Vector3>(0), parameters.Get<float>(0));
                    break;
                case Message.Aiming:
                    Aim(parameters.Get<Vector3>(0));
                    break;
            }
        }
        void Move(Vector3 direction, float speed)
        {
            direction.y = 0;
            // The flattened direction is expressed in the root's local space, so Angle is measured
            // against the way the character faces.
            Vector3 relativeMoveVector = direction == Vector3.zero ? Vector3.zero : root.InverseTransformDirection(direction);

            float moveAngle = Vector3.forward.AngleSigned(relativeMoveVector, Vector3.up);
            animator.SetFloat("Speed", speed);
            animator.SetFloat("Angle", moveAngle);
        }

        void Aim(Vector3 point)
        {
            // The root turns toward the point only while the animator reports input above 0.05.
            // Slerp moves a fraction of angularSpd * deltaTime of the way on each call, e.g. 2 *
            // 0.0167, about 3.3%, at 60 frames per second.
            if (animator.GetFloat("InputMagnitude") > 0.05f)
            {
                Vector3 axis = point - root.position;
                axis.y = 0;

                root.rotation = Quaternion.Slerp(
                  root.rotation,
                  Quaternion.LookRotation(axis),
                  angularSpd * Time.deltaTime);
            }

            float rotationAngle = root.forward.AngleSigned(point - root.position, Vector3.up);
            animator.SetFloat("HorAimAngle", rotationAngle);

            // Beyond 85 degrees to either side, VerAimAngle is not updated and keeps its last
            // value.
            if (Mathf.Abs(rotationAngle) < 85)
            {
                animator.SetFloat("VerAimAngle", root.forward.AngleSigned(point - root.position, -root.right));
            }
        }

        void Hit()
        {
            StartCoroutine(SetAnimatorBoolOnTime("IsHit1", 0.2f));
        }

        IEnumerator SetAnimatorBoolOnTime(string value, float timer)
        {
            animator.SetBool(value, true);
            yield return new WaitForSeconds(timer);
            animator.SetBool(value, false);
        }
    }
}
