/*
 * Shows the player's weapon stack in battle as numbered elements and highlights the current one.
 * The first show builds the list from the stack controller's normalised stack, with every element
 * at charge 1. StackWeaponTaken messages received in battle rebuild it from the supplied stack
 * with each weapon's charge. Start shows the window at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace CyreLor.UI
{
    /// <summary>
    /// The Window battle stack.
    /// </summary>
    public class WindowBattleStack : Window
    {

        #region Editor

        /// <summary>
        /// The parent.
        /// </summary>
        [SerializeField]
        private Transform parent;
        #endregion

        #region Components

        /// <summary>
        /// The items.
        /// </summary>
        private List<IItemStackElement> items;

        /// <summary>
        /// The current item.
        /// </summary>
        private IItemStackElement currentItem;
        #endregion

        #region Subscriber

        /// <summary>
        /// Reaction to specified message.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="parameters">Parameters.</param>
        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);
            switch (message)
            {
                case Message.StackWeaponTaken:
                    {
                        // Outside battle the message is ignored and the existing elements are
                        // kept.
                        if (ExtensionsBase.Instance<ISceneManager>(StaticType.SceneManager).InBattle)
                        {
                            RefreshItems(parameters.Get<List<StackItem>>(0));
                            // RefreshItems has already selected items[0] when the list is not
                            // empty, so this off and on pair ends with the first element
                            // highlighted. With an empty list the old reference is not found,
                            // IndexOf returns -1 and currentItem becomes null.
                            if (currentItem != null)
                            {
                                currentItem.On(false);
                            }
                            int index = items.IndexOf(currentItem);
                            if (index < items.Count && index >= 0)
                            {
                                currentItem = items[index];
                                currentItem.On(true);
                            }
                            else
                            {
                                currentItem = null;
                            }
                        }
                        break;
                    }
            }
        }
        #endregion

        #region MonoBehaviour

        /// <summary>
        /// This function is called when the script gets loaded.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            // When hideOnStart is set, Initialize has just hidden the window, so this call passes
            // the onScreen check and AfterShow builds the list.
            Show(true);
        }

        /// <summary>
        /// After show event.
        /// </summary>
        /// <param name="parameters">Parameters.</param>
        protected override void AfterShow(object[] parameters)
        {
            // The list is built only on the first show. Later shows keep the existing elements,
            // and the base AfterShow events and sound are not run here.
            if (items != null)
            {
                return;
            }
            items = new List<IItemStackElement>();
            List<StackItem> stack = ExtensionsBase.Instance<IStackController>(StaticType.StackController).NormaliseStack();
            for (int i = 0; i < stack.Count; i++)
            {
                // Labels are 1-based: the element for stack index 0 is labelled "1".
                items.Add(UIItemType.ItemStackElement.Create<IItemStackElement>(parent, ExtensionsBase.Instance<IEntitiesContainer>(StaticType.Entities).GetWeaponByID(stack[i].WeaponID),
                    (i + 1).ToString(), 1f));
            }
            if (items.Count > 0)
            {
                currentItem = items[0];
                currentItem.On(true);
            }
        }

        /// <summary>
        /// Refreshs the items.
        /// </summary>
        /// <param name="stackItems">Stack Items.</param>
        private void RefreshItems(List<StackItem> stackItems)
        {
            // Destroys the current elements before creating new ones, so no stale entries remain
            // under the parent.
            ClearItems();
            items = new List<IItemStackElement>();
            // Normalises the supplied stack rather than the controller's own, then uses each
            // entry's WeaponCharge.
            List<StackItem> stack = StackController.NormaliseStack(stackItems);
            for (int i = 0; i < stack.Count; i++)
            {
                items.Add(UIItemType.ItemStackElement.Create<IItemStackElement>(parent, ExtensionsBase.Instance<IEntitiesContainer>(StaticType.Entities).GetWeaponByID(stack[i].WeaponID),
                    (i + 1).ToString(), stack[i].WeaponCharge));
            }
            if (items.Count > 0)
            {
                currentItem = items[0];
                currentItem.On(true);
            }
            Debug.Log("[WindowBattleStack] refresh elements " + items.Count);
        }

        /// <summary>
        /// Clears the items.
        /// </summary>
        private void ClearItems()
        {
            if (items == null)
            {
                items = new List<IItemStackElement>();
            }
            for (int i = 0; i < items.Count; i++)
            {
                items[i].DestroySelf();
            }
        }

        #endregion
    }
}
