/*
 * Button that sends a ToBattle request and then waits to be shown again. Start hides it when
 * hideOnStart is set, subscribes it to the UI service, and adds that service as its own
 * subscriber, so Event goes to the UI. A SignIn or SetPage message for Page.Base shows the button
 * and makes it clickable again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace CyreLor.UI
{
    public class ButtonToBattle : UIBase, ISender, ISubscriber
    {
        [SerializeField] private Button button = null;
        [SerializeField] private GameMode gameMode;
        [SerializeField] private bool hideOnStart = true;

        public virtual void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.SignIn:
                case Message.SetPage:
                    var page = parameters.Get<Page>(0);
                    // Only the base page reactivates the button. Other pages leave it as it is.
                    if (page == Page.Base)
                    {
                        gameObject.SetActive(true);
                        button.interactable = true;
                    }
                    break;
            }
        }

        public string Description
        {
            get
            {
                return "[ButtonToBattle] " + name;
            }
            set
            { name = value; }
        }

        private List<ISubscriber> subscribers = new List<ISubscriber>();
        public List<ISubscriber> Subscribers
        {
            get
            {
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscribers.Contains(subscriber)) return;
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

        void Start()
        {
            // In edit mode, nothing is hidden or subscribed.
            if (!Application.isPlaying) return;

            if (hideOnStart == true)
            {
                // The button is hidden before it subscribes, but the subscription stays while it
                // is inactive, so a later Base page message can bring it back.
                gameObject.SetActive(false);
            }

            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
        }

        void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        public void ToBattle()
        {
            // Disabled so that repeated clicks send no more requests. It becomes clickable again
            // only with a Base page message.
            button.interactable = false;
            Event(Message.ToBattle, gameMode, true);
        }

        public void ToBattle(int players)
        {
            button.interactable = false;
            // Puts the player count ahead of the game mode in the message.
            Event(Message.ToBattle, players, gameMode, true);
        }
    }
}
