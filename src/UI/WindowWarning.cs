/*
 * Modal warning box. A Warning message carrying a WarningMsg fills the header, the text and, when
 * an icon image is assigned, the icon, then shows the window. OK and Cancel both just hide it. It
 * keeps its own subscriber list, separate from the base window's.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CyreLor.BOTS;

namespace CyreLor.UI
{    
    public class WindowWarning : Window
    {
        [SerializeField] private Text header;
        [SerializeField] private Text warningText;
        [SerializeField] private Button okButton;
        [SerializeField] private Image icon;

        #region ISender interface
        private List<ISubscriber> subscribers = new List<ISubscriber>();
        public string Description
        {
            get
            {
                return "[WindowWarning] "+name;
            }
            set
            {
                name = value;
            }
        }
        #endregion

        #region Observer interface        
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

        public override void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {                
                case Message.Warning:
                    WarningMsg warning = parameters.Get<WarningMsg>(0);
                    // A Warning message without a WarningMsg leaves the window as it was.
                    if (warning != null)
                    {
                        Warning(warning);
                    }

                    break;
                default:
                    break;
            }
        }
        #endregion

        public void Warning(WarningMsg warning)
        {            
            warningText.text = warning.Message;
            // The font size is set to 30 on every warning, overriding whatever the text component
            // had.
            warningText.fontSize = 30;
            header.text = warning.Header;

            // The sprite is loaded from Textures/MessageIcons by the warning's icon name; the step
            // is skipped when no icon image is assigned.
            if (icon != null)
            {
                icon.sprite = ResourcesLoader.Load<Sprite>("Textures/MessageIcons/"+warning.Icon);
            }

            Show(true);
        }

        public void OnClickOk()
        {
            CloseWindow();
        }

        /// <summary>
        /// Behaves exactly like OK.
        /// </summary>
        public void OnClickCancel()
        {
            CloseWindow();
        }

        private void CloseWindow()
        {
            Show(false);
        }
    }
}
