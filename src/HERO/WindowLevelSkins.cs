/*
 * Shows every hero unit as a selectable skin card in a scrollable, toggle-grouped list, plus an
 * info panel for the card clicked last. AfterShow creates the cards once, sorts the shared unit
 * list so available units come first, reorders the cards to match and selects the unit marked
 * Current. A card click arrives through Reaction, which makes that unit the purchase target, moves
 * the change subscriptions to it and refreshes the panel. currentItem indexes the sorted list, and
 * the scroll methods move it together with the drag snapper.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CyreLor;
using DORLERA.UI;

namespace CyreLor.HERO
{
    public class WindowLevelSkins : CyreLor.UI.Window
    {
        [SerializeField]
        private DragSnapper dragger;
        [SerializeField]
        private ScrollRect skinsScroller;
        [SerializeField]
        private RectTransform skinsPlacer;
        [SerializeField]
        private RectTransform skinInformerPlacer;
        [SerializeField]
        private ToggleGroup skinsToggleGroup;

        /// <summary>
        /// Skin cards keyed by unit Id, built on the first AfterShow and reused afterwards.
        /// </summary>
        Dictionary<string, CyreLor.UI.ItemLevelSkin> skins;
        CyreLor.UI.ItemLevelSkinInfo skinInformer;
        DataUnitsHero dataUnits;
        /// <summary>
        /// Unit whose info panel is shown. Its own change event and its DataPurchase's are
        /// subscribed only while it is the target.
        /// </summary>
        DataUnitHero dataToPurchase;
        DataPurchase dataPurchaseOffer;
        DataLong lastADSShowDate;
        /// <summary>
        /// Position in dataUnits.Items after sorting, used for the drag snapper and to find the
        /// card to select.
        /// </summary>
        int currentItem;

        protected override void Awake()
        {
            base.Awake();
        }
               
        /// <summary>
        /// Steps one card left, clamped at 0, snaps the dragger there and selects that card.
        /// </summary>
        private void OnScrollLeftSkins()
        {
            currentItem--;
            if (currentItem < 0) currentItem = 0;
            dragger.SetItem(currentItem);
            skins[dataUnits.Items[currentItem].Id].Select();

        }

        private void OnScrollRightSkins()
        {
            currentItem++;
            // Clamped to the last card; with 5 cards the index stays at 4.
            if (currentItem > skins.Count - 1) currentItem = skins.Count - 1;
            dragger.SetItem(currentItem);
            skins[dataUnits.Items[currentItem].Id].Select();
           
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            if (dataUnits == null)
            {
                this.dataUnits = ExtensionsBase.GetDatas<DataUnitsHero>(ReferenceType.Units);
            }

            CyreLor.UI.ItemLevelSkin selected = null;

            // Cards are created once per window lifetime; later showings only re-sort and
            // reselect.
            if (this.skins == null && dataUnits != null)
            {
                this.skins = new Dictionary<string, CyreLor.UI.ItemLevelSkin>();

                var items = dataUnits.Items;

                foreach (DataUnitHero levelSkinDB in dataUnits.Items)
                {
                    var skinItem = ExtensionMethods.Create<CyreLor.UI.ItemLevelSkin>(UIItemType.ItemLevelSkin,
                        skinsPlacer, levelSkinDB, skinsToggleGroup);

                    if (levelSkinDB.Current)
                    {
                        selected = skinItem;
                    }

                    this.skins.Add(levelSkinDB.Id, skinItem);
                }
            }

            // Sorting first means the index found below refers to the same order the cards and
            // currentItem use.
            UpdateItemsOrders();

            if (skins.Count > 0)
            {
                // Selects the first unit flagged Current and remembers its index. If none is
                // flagged, the selection and currentItem stay as they were.
                for (int i = 0; i < dataUnits.Items.Count; i++)
                {
                    DataUnitHero unit = (DataUnitHero)dataUnits.Items[i];
                    if (unit.Current)
                    {
                        currentItem = i;
                        skins[unit.Id].Select();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sorts dataUnits.Items in place: units available to Payer come before unavailable ones,
        /// and each group is ordered by Reference.Order. For example, available A with order 5
        /// comes before unavailable B with order 1. Each card then takes its unit's position as its
        /// sibling index. This method is subscribed to the target's purchase data, so the order is
        /// recomputed when that data changes.
        /// </summary>
        void UpdateItemsOrders()
        {
            var items = dataUnits.Items;

            items.Sort((Data one, Data two) => 
            {
                var oneI = ((DataUnitHero)one);
                var twoI = ((DataUnitHero)two);

                if (twoI.Available(Payer))
                {
                    if (oneI.Available(Payer))
                    {
                        return one.Reference.Order.CompareTo(two.Reference.Order);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if (oneI.Available(Payer))
                    {
                        return -1;
                    }
                    else
                    {
                        return one.Reference.Order.CompareTo(two.Reference.Order);
                    }
                }
            });

            for (int i = 0; i < items.Count; i++)
            {
                skins[items[i].Id].gameObject.transform.SetSiblingIndex(i);
            }
        }

        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);
        }

        /// <summary>
        /// Does nothing until a unit is chosen. The info panel is created on first use and updated
        /// in place afterwards.
        /// </summary>
        void UpdateInfo()
        {
            if (dataToPurchase == null)
            {
                return;
            }

            if (skinInformer != null)
            {
                skinInformer.UpdateItem(dataToPurchase);
            }
            else
            {
                skinInformer = ExtensionMethods.Create
                    <CyreLor.UI.ItemLevelSkinInfo>(UIItemType.ItemLevelSkinInfo, skinInformerPlacer, dataToPurchase);
            }
        }

        /// <summary>
        /// Unsubscribes from the old target before replacing it, so no handler stays on a unit that
        /// is no longer shown, then subscribes to the new one. currentItem becomes the unit's index
        /// in the sorted list, or 0 if the unit is not in it.
        /// </summary>
        void SetupCurrentPurchase(DataUnitHero unit)
        {
            if (dataToPurchase != null)
            {
                if (dataToPurchase.DataPurchase != null)
                {
                    this.dataToPurchase.DataPurchase.OnChangedItem -= UpdateInfo;
                    this.dataToPurchase.DataPurchase.OnChangedItem -= UpdateItemsOrders;
                }
                this.dataToPurchase.OnChangedItem -= UpdateInfo;
            }
            dataToPurchase = unit;
            if (dataToPurchase != null)
            {
                if (dataToPurchase.DataPurchase != null)
                {
                    this.dataToPurchase.DataPurchase.OnChangedItem += UpdateInfo;
                    this.dataToPurchase.DataPurchase.OnChangedItem += UpdateItemsOrders;
                }
                this.dataToPurchase.OnChangedItem += UpdateInfo;

                if (dataToPurchase != null && dataUnits != null && dataUnits.Items != null && dataUnits.Items.Contains(dataToPurchase))
                {
                    this.currentItem = dataUnits.Items.IndexOf(dataToPurchase);
                }
                else
                {
                    this.currentItem = 0;
                }
            }
        }

        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);

            switch (message)
            {
                case Message.ItemClick:
                    {
                        // Parameter 0 of an item click is the clicked unit.
                        SetupCurrentPurchase(parameters.Get<DataUnitHero>(0));
                        UpdateInfo();
                        break;
                    }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Removes the handlers from the last target so its data no longer call into the
            // destroyed window.
            if (dataToPurchase != null)
            {
                if (dataToPurchase.DataPurchase != null)
                {
                    this.dataToPurchase.DataPurchase.OnChangedItem -= UpdateInfo;
                    this.dataToPurchase.DataPurchase.OnChangedItem -= UpdateItemsOrders;
                }
                this.dataToPurchase.OnChangedItem -= UpdateInfo;
            }
        }
    }
}
