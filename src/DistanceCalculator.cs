/*
 * Measures how far the object moves and reports it to subscribers. Update adds each frame's
 * displacement to distance. Send, started in Start with the Statistics instance as a subscriber,
 * compares distance every timer seconds and sends the increase as a StatisticUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class DistanceCalculator : MonoBehaviour, ISender
    {
        [SerializeField] private float timer = 1f;

        private Vector3 lastPosition = Vector3.zero;

        private List<ISubscriber> subscribers = new List<ISubscriber>();

        private float distance;

        /// <summary>
        /// Sum of step lengths: two steps of 3 give 6.
        /// </summary>
        private float Distance => distance;

        /// <summary>
        /// Hides Component.transform; it is set in Start, which Unity runs before the first Update.
        /// </summary>
        private Transform transform;
        public string Description { get => "[DistanceCalculator] " + name; set => name = value; }

        public List<ISubscriber> Subscribers => subscribers;

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            { return; }
            if (subscribers.Contains(subscriber))
            { return; }

            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }


        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }

        private void Start()
        {
            transform = GetComponent<Transform>();

            AddSubscriber(StaticType.Statistics.Instance());

            // Without this, the first Update would count the whole distance from the origin to the
            // start position.
            lastPosition = transform.position;

            StartCoroutine(Send(timer));
        }

        private void Update()
        {
            Vector3 position = transform.position;
            Vector3 delta = position - lastPosition;
            lastPosition = position;

            distance += delta.magnitude;
        }

        private IEnumerator Send(float t)
        {
            while (true)
            {
                // The baseline is taken afresh on each pass, so a window of 0.1 or less is dropped
                // rather than carried over: movement of 0.05 per second is never reported.
                float lastDistance = Distance;
                yield return new WaitForSeconds(t);
                float delta = Distance - lastDistance;
                if (delta > 0.1f)
                {
                    Event(Message.StatisticUpdate, StatisticParameter.Distance, delta, true);
                }
            }
        }
}
}
