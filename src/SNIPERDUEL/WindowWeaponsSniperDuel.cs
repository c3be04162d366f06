/*
 * Lists the profile's weapons. Every time the window is shown, earlier rows are destroyed and one
 * ItemWeaponShop row is created per weapon under root, all sharing one toggle group.
 */
using System.Collections.Generic;
using CyreLor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.SNIPERDUEL
{

    public class WindowWeaponsSniperDuel : Window
    {
        #region Inspector

        [SerializeField] private RectTransform root;
        [SerializeField] private ToggleGroup toggleGroup;
        
        #endregion
        
        #region Private fields

        private DataWeapons dataWeapons;
        private List<IUIItem> items;

        #endregion

        #region WindowBase overrides
    
        protected override void Awake()
        {
            base.Awake();

            // Cached once in Awake; later shows reuse the same collection object.
            dataWeapons = ExtensionsBase.GetDatas<DataWeapons>(ReferenceType.Weapons);
        }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);

            // The first show creates the list; later shows empty it after destroying its rows.
            if (items != null)
            {
                foreach (var i in items) 
                {
                    i.DestroySelf();
                }
                items.Clear();
            }
            else
            {
                items = new List<IUIItem>();
            }
            
            foreach (Data d in dataWeapons.Items)
            {
                // The parameter order, data then group, is what the row's Initialize reads.
                items.Add(UIItemType.ItemWeaponShop.Create(root, d, toggleGroup));
            }
        }
        #endregion
    }

}
