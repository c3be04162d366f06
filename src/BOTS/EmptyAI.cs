/*
 * Implements IAI and ISender with no behaviour: every lifecycle, event and subscription method has
 * an empty body. The class only holds the property values that callers assign.
 */
using UnityEngine;
using System.Collections.Generic;


namespace CyreLor.BOTS
{
    public class EmptyAI : IAI, ISender
    {
        public bool Main { get; set; }

        public bool Enabled { get; set; }

        public int Team { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Nothing in this class assigns Subscribers, so it stays null until a caller sets it.
        /// </summary>
        public List<ISubscriber> Subscribers { get; set; }

        private List<Vector3> path;
        /// <summary>
        /// Backed by a plain field that stores the reference it is given, so the caller and this
        /// object share one list.
        /// </summary>
        public List<Vector3> Path
        {
            get
            {
                return path;
            }

            set
            {
                path = value;
            }
        }

        /// <summary>
        /// Has an empty body, so Subscribers is left unchanged and a later Event call reaches no
        /// one.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            
        }

        public void Awake()
        {
            
        }

        public void Event(Message type, params object[] parameters)
        {
            
        }

        public void OnDestroy()
        {
            
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            
        }

        public void Start()
        {
            
        }

        public void Update()
        {
            
        }

        public void OnDrawGizmosSelected()
        {
        }
    }
}
