/*
 * Lists customization slots as UI items. ItemsInited supplies the slots, and the window destroys
 * its previous items and creates one item under content for each slot. The random button
 * randomizes every slot and refreshes the item that shows it. Init connects the button and
 * registers the skin selector with the UI sender.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// The window equipment.
    /// </summary>
    public class WindowEquipment : Window
    {
        #region Editor

        [SerializeField]
        private Transform content;

        [SerializeField]
        private Button randomButton;

        [SerializeField]
        private SkinSelector skinSelector;
        #endregion

        #region Components

        /// <summary>
        /// Slots from the last ItemsInited message. slots[i] is shown by items[i].
        /// </summary>
        List<ICustomizationSlot> slots;

        List<IItemCustomizationSlot> items;
        #endregion

        public void OnRandomClick()
        {
            // Before any ItemsInited message there are no slots, so the click does nothing.
            if (slots == null)
            {
                return;
            }

            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].Randomize();
                // Relies on both lists having the same length, which holds because items are
                // created one per slot.
                items[i].UpdateInfo();
            }
        }
        protected override void Init()
        {
            base.Init();
            if(randomButton != null)
            {
                randomButton.onClick.AddListener(OnRandomClick);
            }

            if(skinSelector != null)
            {
                // Registers the skin selector with the UI sender rather than with this window.
                ExtensionsBase.AddSubscriber(StaticType.UI, skinSelector); 
                Debug.Log("Add Skin Selector");
            }
        }
        #region ISubscriber
        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);
            switch (message)
            {
                case Message.ItemsInited:
                    {
                        // Without a content parent the message is ignored and no slots are stored,
                        // so randomizing stays inactive.
                        if (content == null)
                        {
                            return;
                        }
                        slots = parameters.Get<List<ICustomizationSlot>>(0);
                        if(items != null)
                        {
                            // Destroys the old item objects before clearing the list, so none are
                            // left in the scene.
                            for (int i = 0; i < items.Count; i++)
                            {
                                items[i].DestroySelf();
                            }
                            items.Clear();
                        }
                        else
                        {
                            items = new List<IItemCustomizationSlot>();
                        }
                        for (int i = 0; i < slots.Count; i++)
                        {
                            items.Add(UIItemType.ItemCustomizationSlot.Create<IItemCustomizationSlot>(content, slots[i]));
                        }
                        break;
                    }
            }
        }
        #endregion
    }
}
