using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
    /// <summary>
    /// The class Window Cloakroom.
    /// </summary>
    public class WindowCloakroom : Window
    {
        /// <summary>
        /// This list is separate from the base window's list, so the Event defined here reaches
        /// only subscribers added through these methods.
        /// </summary>
        private List<ISubscriber> subscribers = new List<ISubscriber>();

        #region Properties

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                return "[WindowCloakroom] " + name;
            }
            // Writing the description has no effect.
            set
            {

            }
        }

        #endregion

        #region ISender
        public void AddSubscriber(ISubscriber subscribers)
        {
            if (this.subscribers.Contains(subscribers))
            {
                return;
            }
            this.subscribers.Add(subscribers);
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
        #endregion

        #region ISubscriber
        /// <summary>
        /// Reaction to specified message
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="parameters">Parameters.</param>
        public override void Reaction(Message type, object[] parameters)
        {
            base.Reaction(type, parameters);
        }
        #endregion

        #region Mono

        /// <summary>
        /// This function is called when the script gets loaded.
        /// </summary>
        protected override void Start()
        {
            // Adds the UI subscription and sends this window's events to the UI.
            base.Start();
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
        }

        /// <summary>
        /// OnDestroy is called for the destroyed object.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }
        #endregion

        #region System
        void CloseWindow()
        {
            Show(false);
        }
        #endregion
    }
}
