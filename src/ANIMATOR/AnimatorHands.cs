/*
 * Shows a hands model only while a weapon is in use. Reaction turns weapon messages into values of
 * the animator's integer "State" parameter and shows or hides the GameObject. Prepare shows the
 * object with State 1. Use sets State 2 and runs Idle, which returns State to 0 after idleDelay
 * and hides the object again after a further deactivationDelay. Start hides the object at launch.
 */
using System.Collections;
using UnityEngine;

namespace CyreLor.ANIMATOR {
    public class AnimatorHands : MonoBehaviour, IAnimatorSubscriber {
        [SerializeField] private Animator animator;

        [SerializeField] private float idleDelay = 0.5f;
        [SerializeField] private float deactivationDelay = 0.5f;

        public string Description { get { return "[AnimatorHands] " + gameObject.name; } set { gameObject.name = value; } }
        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.WeaponPrepared: Prepare(); break;
                case Message.WeaponUsed: Use(); break;
            }
        }

        private void Prepare() {
            gameObject.SetActive(true);
            animator.SetInteger("State", 1);
        }

        private void Use() {
            animator.SetInteger("State", 2);
            StartCoroutine(Idle());
        }

        void Start()
        {
            gameObject.SetActive(false);
        }

        private void OnMessageFromAnimation() {
            gameObject.SetActive(false);
        }

        IEnumerator Idle() {
            yield return new WaitForSeconds(idleDelay);
            animator.SetInteger("State", 0);
            yield return new WaitForSeconds(deactivationDelay);
            OnMessageFromAnimation();
        }
    }
}
