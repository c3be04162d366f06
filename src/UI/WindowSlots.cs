/*
 * Shows a scrolling strip of shop items for battle, rebuilt from a list of entity IDs carried by
 * SetStackElements. Start posts SetStackElements through the base window's Event. Reaction
 * rebuilds the strip when that message arrives with a true flag, and Result messages show or hide
 * the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CyreLor.BOTS;

namespace CyreLor.UI
{    
    public class WindowSlots : Window
    {
        /// <summary>
        /// Parent transform for the created strip items.
        /// </summary>
        [SerializeField] private GameObject contentConteiner;

        private List<IUIItem> instantiated;

        #region ISender interface
        public string Description
        {
            get
            {
                return "[WindowSlots] "+name;
            }
            set
            {
                name = value;
            }
        }

        #endregion

        #region Observer interface        
        public override void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {                
                // Destroys the old items first, then creates one ItemShopBattle widget per ID in
                // list order, named ItemShop_ plus the index. For example, IDs 7 and 3 give
                // ItemShop_0 for entity 7 and ItemShop_1 for entity 3.
                case Message.SetStackElements:                    
                    if (parameters.Get<bool>(0))
                    {
                        ClearElements();

                        IItemShop item;
                        IShopEntity entity;
                        List<int> ids = parameters.Get<List<int>>(0);
                        for (int i = 0; i < ids.Count; i++)
                        {
                            entity = StaticType.Entities.Instance<IEntitiesContainer>().GetShopEntityByID(ids[i]);

                            item = UIItemType.ItemShopBattle.Create<IItemShop>(contentConteiner.transform,
                                                                               i,
                                                                               entity,
                                                                               entity.ID,
                                                                               "ItemShop_"+i,
                                                                               entity.Icon,
                                                                               entity.Title.Translate(),
                                                                               entity.ItemType);

                            // Each new widget is flagged as a scroll item and its icons are reset.
                            item.IsScroolItem = true;
                            item.ResetIcons();
                        }                        
                    }
                    break;
                case Message.Result:
                    ResultContext context = parameters.Get<ResultContext>(0);
                    // A false result always hides the window; a true one shows it only for
                    // TabPressed and leaves visibility unchanged for any other context.
                    if (parameters.Get<bool>(0))
                    {
                        if (context == ResultContext.TabPressed)
                        {
                            Show(true);
                        }
                    }
                    else
                    {
                        Show(false);
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion 

        /// <summary>
        /// Finds item components anywhere below this window, not only under the container, and asks
        /// each one to destroy itself.
        /// </summary>
        private void ClearElements()
        {
            IItemShop[] childrens = gameObject.GetComponentsInChildren<IItemShop>();
            for (int i = 0; i < childrens.Length; ++i)
            {
                childrens[i].DestroySelf();
            }
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);            
        }        

        protected override void Start()
        {
            base.Start();

            // Runs after base.Start, then requests the stack contents.
            Event(Message.SetStackElements);            
        }

        protected override void OnDestroy()
        {
            Debug.Log(name + " OnDestroy", this);
            base.OnDestroy();
        }
    }
}
