/*
 * A shop tab button for one item type. A click posts TabShopSelect with the tab and its type to
 * its subscribers, the global UI among them. The shop window's TabShopSelect handling calls
 * Collapse on every tab and Open on the chosen one, and both only swap the body colour. SetEnabled
 * toggles whether the button can be clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using CyreLor.UI;

namespace CyreLor.UI
{    
    [System.Serializable]
    public class WindowTabs : UIBase, IShopTabs, ISender
    {
        /// <summary>
        /// The item type this tab filters for; the shop reads it through ItemType.
        /// </summary>
        [SerializeField] private ItemShopType itemType;
        [SerializeField] private Image bodyImage;
        [SerializeField] private Button tabButton;
        [SerializeField] private Color selectionColor = Color.yellow;
        [SerializeField] private Color baseColor = Color.blue;        

        public ItemShopType ItemType
        {
            get
            {
                return itemType;
            }
        }

        public void Show(bool showFlag)
        {
            gameObject.SetActive(showFlag);
        }

        public void SetEnabled(bool state)
        {
            tabButton.interactable = state;
        }

        public void Collapse()
        {
            bodyImage.color = baseColor;
        }

        public void Open()
        {
            bodyImage.color = selectionColor;
        }

        #region ISender interface
        public void OnClick()
        {
            Debug.Log("[Window tab] " + name + " clicked!");
            Event(Message.TabShopSelect, this, itemType);
        }

        public string Description
        {
            get
            {
                return "[Window tabs] "+name;
            }
            set
            {
                
            }
        }
        #endregion

        #region Observer interface
        private List<ISubscriber> subscribers = new List<ISubscriber>();
        /// <summary>
        /// Recreates the list if it is null, so callers always get a list.
        /// </summary>
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }

                return subscribers;
            }
        }

        /// <summary>
        /// Duplicates are ignored, so each subscriber is called once per Event.
        /// </summary>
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

        void Start()
        {
            // Outside play mode it returns early, so no subscriber or click listener is
            // registered.
            if (!Application.isPlaying)
            {
                return;
            }

            AddSubscriber(StaticType.UI.Instance());

            // Replaces the serialized button with the Button on this object; if there is none,
            // tabButton becomes null and no listener is added.
            tabButton = GetComponent<Button>();

            if (tabButton != null)
            {
                tabButton.onClick.AddListener(OnClick);
            }            
        }        
    }
}
