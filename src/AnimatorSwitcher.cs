/*
 * Pushes a weapon class into an Animator integer parameter when its configured message arrives
 * from the Entities static. Each accepted message activates the object and restarts a coroutine
 * that waits for the Animator to initialize, so only the latest weapon class is applied.
 */
using System.Collections;
using UnityEngine;

namespace CyreLor
{
    public class AnimatorSwitcher : MonoBehaviour, ISubscriber
    {
        [SerializeField]
        private Animator animator = null;
        private Coroutine animatorCoroutine = null;
        [SerializeField]
        private Message message = Message.None;
        [SerializeField]
        private string weaponParameter = "WeaponClass";
        
        /// <summary>
        /// Replaces the serialized settings at runtime; the Animator is taken from this object or
        /// its children.
        /// </summary>
        public void Init(Message message, string weaponParameter)
        {
            Message = message;
            this.weaponParameter = weaponParameter;
            animator = GetComponentInChildren<Animator>();
        }

        public Message Message { get { return message; } set { message = value; } }
        public string Description { get { return name; } set { name = value; } }

        public void Reaction(Message message, params object[] parameters)
        {
            if (message != this.message)
                return;
            var wClass = parameters.Get<WeaponClass>(0);
            if (wClass == WeaponClass.None) return;
            // Activation comes before StartCoroutine because a coroutine cannot be started on an
            // inactive GameObject; a WeaponClass of None was already ignored above.
            gameObject.SetActive(true);
            if (animatorCoroutine != null)
                StopCoroutine(animatorCoroutine);
            animatorCoroutine = StartCoroutine(WaitForAnimator(wClass));
        }

        private void Start()
        {
            
        }

        private IEnumerator WaitForAnimator(WeaponClass value)
        {
            while (!animator.isInitialized)
                yield return null;
            // One extra frame is waited after initialization before the parameter is written.
            yield return null;
            ColoredDebug.Log(transform.parent.name + " set WeaponClass: " + value, this, RichColor.Lightblue);
            animator.SetInteger(weaponParameter, (int)value);
        }

        private void OnEnable()
        {
            ExtensionsBase.AddSubscriber(StaticType.Entities, this);
        }

        private void OnDisable()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.Entities, this);
        }
    }
}
