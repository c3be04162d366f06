/*
 * Drops a curtain when a match starts and puts it back while waiting for the next one. It listens
 * to the Master instance. With an animator it only sets the "State" integer to 1 or 0. Without
 * one, a coroutine moves the transform down, and Restore snaps it back to the position recorded in
 * Start.
 */
using System.Collections;
using UnityEngine;

namespace CyreLor.Duel
{
    public class Curtain : MonoBehaviour, ISubscriber
    {
        [Header ("Animator system")]
        [SerializeField] private Animator animator;
        [SerializeField] private float preDelay = 3;

        [Header ("Old system")]
        [SerializeField] private float speed = 5;
        [SerializeField] private float distance = 10;
        [SerializeField] private Vector3 startPosition = new Vector3();

        /// <summary>
        /// Hides the inherited transform property and is only filled in Start, so Restore and
        /// FallRoutine depend on Start having run.
        /// </summary>
        private Transform transform;
        private Coroutine fallRoutine;

        public string Description 
        { 
            get { return name; }
            set {name = value; }
        }

        public void Reaction (Message type, params object[] parameters)
        {
            switch (type){
                case Message.Timer:
                    // Plays once the float timer value is below preDelay and the int parameter
                    // equals 3.
                    if (parameters.Get<float>(0) - preDelay < 0 && parameters.Get<int>(0) == 3) Play();
                    break;
                case Message.GamePhase:
                    switch ((GamePhase) parameters.Get<int>(0)){
                        case GamePhase.Game:
                            Play();
                            break;
                        case GamePhase.WaitingForStart:
                            Restore();
                            break;
                    }
                    break;
            }
        }

        private void Start()
        {
            transform = GetComponent<Transform>();
            startPosition = transform.position;
            ExtensionsBase.AddSubscriber(StaticType.Master, this);
        }

        private void Play()
        {
            if (animator == null) Fall();
            else animator.SetInteger("State", 1);
        }

        private void Restore()
        {
            // Clearing the handle lets a later Fall start a new drop.
            if (fallRoutine != null) { StopCoroutine(fallRoutine); fallRoutine = null; }
            if (animator == null) transform.position = startPosition;
            else animator.SetInteger("State", 0);
        }

        public void Fall ()
        {
            // The handle stays set after the coroutine ends, so a second Fall without Restore does
            // nothing.
            if (fallRoutine != null) return;
            fallRoutine = StartCoroutine(FallRoutine());
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.Master, this);
        }

        /// <summary>
        /// Waits one second, then moves down at speed units per second until it is distance units
        /// from where the drop began. With speed 5 and distance 10 this takes about two seconds.
        /// The local startPosition shadows the field, so Restore still uses the Start position.
        /// </summary>
        private IEnumerator FallRoutine()
        {
            yield return new WaitForSeconds(1);
            Vector3 startPosition = transform.position;
            while (Vector3.Distance(transform.position, startPosition) < distance){
                transform.Translate(Vector3.down * Time.deltaTime * speed);
                yield return null;
            }
        }
    }
}
