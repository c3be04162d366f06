/*
 * Shows a boosts shop with one view for each permanent bonus placed in Boosts, listed in the
 * reference's sorted order. On show it fetches the bonus, resource and reference collections and
 * creates the views once. On later updates it asks each view to refresh from its data. While the
 * window is shown, changes to the bonus data trigger that refresh through OnOthersChanged, which
 * AfterHide and OnDestroy remove.
 */
using CyreLor.UI;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowShopTycoonMergeGame : CyreLor.UI.Window
    {
        [SerializeField]
        private RectTransform othersElementsPlacer;

        private ReferencePermanentBonuses referencePermanentBonuses;
        private DataPermanentBonuses dataPermanentBonuses;
        private DataResources dataResources;
        private Dictionary<Data, IUIItem> bonusItems;

        protected override void Start()
        {
            base.Start();
        }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);

                    // Fetched again on every show, so the handler below attaches to the current
                    // collection.
                    dataPermanentBonuses = this.GetDatas<DataPermanentBonuses>(ReferenceType.PermatentBonuses);


                dataResources = GetDatas<DataResources>(ReferenceType.Resources);
                referencePermanentBonuses = GetRefs<ReferencePermanentBonuses>(ReferenceType.PermatentBonuses);

            PanelPlayer.Instance.Set(dataResources.Reference.FilterShops);

            UpdateBonuses();

            if (dataPermanentBonuses != null)
            {
                // Added after the first UpdateBonuses, so the initial build does not run through
                // the handler.
                dataPermanentBonuses.OnChangedCollection += OnOthersChanged;
            }
        }

        protected override void AfterHide(object[] parameters)
        {
            base.AfterHide(parameters);

            if (dataPermanentBonuses != null)
            {
                dataPermanentBonuses.OnChangedCollection -= OnOthersChanged;
            }
        }

        private void OnPayAds(bool result)
        {
        }
        public void UpdateBonuses()
        {
            if (dataPermanentBonuses == null)
            {
                return;
            }

            // Views are created only when none exist; each later call updates every existing view
            // in place from its own data key.
            if (bonusItems == null || bonusItems.Count == 0)
            {
                bonusItems = new Dictionary<Data, IUIItem>();

                foreach (var reference in referencePermanentBonuses.ItemsSorted)
                {
                    var data = reference.Data;
                    // Only references placed in Boosts get a view, keyed by their data object.
                    if (((ReferencePermanentBonus)reference).Place == BonusPlace.Boosts)
                    {
                        bonusItems.Add(data, CreateBonusView(data));
                    }
                }
                return;
            }
            else
            {
                
                foreach (var d in bonusItems.Keys)
                {
                    ((ItemShopTycoonMergeGames)bonusItems[d]).UpdateItem(d);
                }
            }
        }
        private IUIItem CreateBonusView(Data bonus)
        {
            // Passes the window's Payer so the item view can charge for its bonus.
            return othersElementsPlacer.Create(UIItemType.ItemShopTycoon, bonus, Payer);
        }
        private void OnOthersChanged()
        {
            UpdateBonuses();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (dataPermanentBonuses != null)
            {
                dataPermanentBonuses.OnChangedCollection -= OnOthersChanged;
            }
        }
    }
}
