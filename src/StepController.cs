/*
 * Plays footstep sounds through an ISoundSettings component in one of two modes, chosen by
 * byMovement. In movement mode, Update subtracts the distance travelled each frame from a step
 * budget and plays a step once the budget drops below zero. Otherwise a step plays only when
 * PlayFootStepAudio is called. Without a sound component no step plays in either mode.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class StepController : MonoBehaviour, ISender
    {
        [SerializeField] bool byMovement;
        /// <summary>
        /// current holds the remaining distance before the next step, and Refresh resets it after
        /// each step.
        /// </summary>
        [SerializeField] Clamper stepDistance = new Clamper(0, 0.75f, 0.75f);
        Vector3 lastPosition;
        Vector3 currentPosition;
        
        ISoundSettings soundSettings;
        List<ISubscriber> subscribers;

        public List<ISubscriber> Subscribers { get { if (subscribers == null) subscribers = new List<ISubscriber>(); return subscribers; } }
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
                return;

            if (Subscribers.Contains(subscriber))
                return;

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
        public string Description
        {
            get { return "[StepController] " + this.name; }
            set { this.name = value; }
        }

        public virtual void Reaction(Message message, params object[] parameters) 
        {
            switch (message)
            {
               
                default:
                    break;
            }
        }

        void Start()
        {
            soundSettings = GetComponent<ISoundSettings>();
            // Seeding lastPosition here means the first Update measures only actual movement, not
            // the distance from the origin.
            lastPosition = transform.position;
        }

        void Update()
        {
            if (!byMovement)
            {
                return;
            }

            currentPosition = transform.position;
            float distance = Vector3.Distance(lastPosition, currentPosition);
            lastPosition = currentPosition;
            // With 0.75 remaining and 0.3 moved per frame, the budget goes 0.45, then 0.15, then
            // -0.15, which plays a step and refreshes. At most one step plays per frame, however
            // far the unit moved.
            stepDistance.current -= distance;
            if (stepDistance.current < 0)
            {
                if (soundSettings != null)
                {
                    soundSettings.Play(EffectTarget.Step, transform.position);
                }
                stepDistance.Refresh();
            }
        }


        public void PlayFootStepAudio()
        {
            // Calls are ignored in movement mode, so steps are not played by both paths.
            if (byMovement)
            {
                return;
            }
            if (soundSettings != null)
            {
                soundSettings.Play(EffectTarget.Step, transform.position);
            }
        }

    }
}
