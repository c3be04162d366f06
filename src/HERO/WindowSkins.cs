/*
 * Shows one item per hero unit in a drag-snapped list, lets the player step or click through them,
 * and offers to buy the unit in focus. On the first show it builds an ItemLevelSkin for each unit
 * into the skins dictionary. Then it sorts the units so available ones come first and selects the
 * current unit. Item clicks arrive as ItemClick in Reaction. That makes the clicked unit
 * dataToPurchase, moves the change subscriptions to it, and refreshes the name, informer and
 * unlock button through UpdateInfo. When hidden, it may run the ads price at most once per day of
 * the year, unless either of two purchases has a count above zero.
 */
using CyreLor.UI;
using DORLERA.UI;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.HERO
{
    public class WindowSkins : Window
    {
        [SerializeField] RectTransform unlockNowButtonPlacer;
        [SerializeField] DragSnapper dragger;
        [SerializeField] Button purchaseButton;
        [SerializeField] TextMeshProUGUI purchaseCost;
        [SerializeField] RectTransform skinInformerPlacer;
        [SerializeField] RectTransform root;
        [SerializeField] ToggleGroup skinsToggleGroup;
        [SerializeField] TextMeshProUGUI skinNameText;
        [SerializeField] ScrollRect skinsScroller;
        [SerializeField] Button scrollLeftButton;
        [SerializeField] Button scrollRightButton;
        [SerializeField] ReferencePriceAds priceShopCloseAds;

        [Space]
        [SerializeField] string dataPurchaseRemoveAdsId = "zalrarel.citygangs.removeads";

        /// <summary>
        /// Id of the stored number that records the day of the year on which ShowADS last ran past
        /// its day check.
        /// </summary>
        [SerializeField] string getFreeADSDateTimeId = "zalrarel.citygangs.removeadsDate";

        [SerializeField] string dataPurchaseOfferId = "zalrarel.citygangs.offers.ironman";
        DataPurchase dataPurchaseOffer;

        /// <summary>
        /// Keyed by unit Id; built once on the first show and reused on later shows.
        /// </summary>
        Dictionary<string, ItemLevelSkin> skins;

        ItemSkinInformer skinInformer;
        DataUnitsHero dataUnits;
        /// <summary>
        /// The unit last clicked; while held, its own changes and its purchase's changes are wired
        /// to UpdateInfo.
        /// </summary>
        DataUnitHero dataToPurchase;

        /// <summary>
        /// Holds a day of the year (1 to 366), as written by ShowADS.
        /// </summary>
        DataLong lastADSShowDate;

        protected override void Awake()
        {
            base.Awake();
            purchaseButton.onClick.AddListener(OnSkinPurchaseTween);

            if (scrollLeftButton != null) { scrollLeftButton.onClick.AddListener(OnLeftScrollTween); }
            if (scrollRightButton != null) { scrollRightButton.onClick.AddListener(OnRightScrollTween); }

            // Both lookups run once here; ShowADS reuses them on every hide.
            lastADSShowDate = ReferenceType.Longs.GetData<DataLong>(getFreeADSDateTimeId);
            dataPurchaseOffer = ReferenceType.Purchases.GetData<DataPurchase>(dataPurchaseOfferId);
            // Clicks in the other skin window reach this one before its first show.
            dataUnits = ReferenceType.Units.GetDatas<DataUnitsHero>();

        }

        void OnLeftScrollTween() { if (scrollLeftButton != null) { scrollLeftButton.transform.TweenScale(OnScrollLeftSkins); } }
        void OnRightScrollTween() { if (scrollRightButton != null) { scrollRightButton.transform.TweenScale(OnScrollRightSkins); } }

        /// <summary>
        /// Index of the focused unit in dataUnits.Items, shared by the scroll buttons, the dragger
        /// and SetupCurrentPurchase.
        /// </summary>
        int currentItem;

        void OnScrollLeftSkins()
        {
            currentItem--;
            // Clamped rather than wrapped: at the first item the left button leaves the focus
            // where it is.
            if (currentItem < 0) { currentItem = 0; }
                dragger.SetItem(currentItem);
                skins[dataUnits.Items[currentItem].Id].Select();
        }

        void OnScrollRightSkins()
        {
            currentItem++;
            // Clamped at the last index: with 5 skins, index 4 stays 4.
            if (currentItem > skins.Count - 1) { currentItem = skins.Count - 1; }
                dragger.SetItem(currentItem);
                skins[dataUnits.Items[currentItem].Id].Select();
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);


            if (dataUnits == null)
            { dataUnits = ReferenceType.Units.GetDatas<DataUnitsHero>(); }

            ItemLevelSkin skinSelected = null;
            // Items are created only on the first show; later shows only re-sort and reselect.
            if (skins == null)
            {
                skins = new Dictionary<string, ItemLevelSkin>();

                foreach (DataUnitHero value in dataUnits.Items)
                {
                    var skin = UIItemType.ItemLevelSkin.Create<ItemLevelSkin>(root, value, skinsToggleGroup);
                    // The current unit's name is shown right away while the items are built.
                    if (value.Current)
                    {
                        skinSelected = skin;
                        if (skinNameText != null) { skinNameText.text = value.Reference.Name.Translate(); }
                    }

                    skins.Add(value.Id, skin);
                }

                // The dragger gets one snap position per skin.
                dragger.ItemCount = skins.Count;
            }

            

            UpdateItemsOrders();

          

            if (skins.Count > 0)
            {
                // Finds the unit marked Current, stores its index for the scroll buttons and
                // dragger, and selects its item; if no unit is current, currentItem keeps its
                // earlier value.
                for (int i = 0; i < dataUnits.Items.Count; i++)
                {
                    DataUnitHero value = (DataUnitHero)dataUnits.Items[i];

                    if (value.Current)
                    { currentItem = i;
                        skins[value.Id].Select();
                        break;
                    }

                }

                dragger.SetItem(currentItem);
            }
           

           

        }

        void UpdateItemsOrders()
        {

            List<Data> items = dataUnits.Items;
            // Puts units available to Payer ahead of locked ones and orders each group by
            // Reference.Order: A (order 2, available), B (order 1, locked) and C (order 1,
            // available) sort as C, A, B.
            items.Sort((Data one, Data two) =>
            {
                if (((DataUnitHero)two).Available(Payer))
                {
                    if (((DataUnitHero)one).Available(Payer)) { return one.Reference.Order.CompareTo(two.Reference.Order); }
                    else { return 1; }
                }
                else
                {
                    if (((DataUnitHero)one).Available(Payer)) { return -1; }
                    else { return one.Reference.Order.CompareTo(two.Reference.Order); }
                }
            }
            );

            // Sibling indices follow the sorted list, so the items under root appear in that
            // order.
            for (int i = 0; i < items.Count; ++i)
            { skins[items[i].Id].transform.SetSiblingIndex(i); }

        }

      


        void OnSkinPurchaseTween()
        {
            purchaseButton.transform.TweenScale(OnSkinPurchase);
        }

        void OnSkinPurchase()
        {
            if (dataToPurchase != null)
            {
                dataToPurchase.DataPurchase.Buy();
            }
        }

        void ShowADS()
        {
            // Returns when the stored day equals today's day of the year, so the rest runs at most
            // once per day.
            if (DateTime.Now.DayOfYear == lastADSShowDate.Value) { return; }


            // The day is stored before the purchase check, so the day counts as used even when the
            // check below ends the method.
            lastADSShowDate.Set(DateTime.Now.DayOfYear);

            
            DataPurchase dataPurchase = ReferenceType.Purchases.GetData<DataPurchase>(dataPurchaseRemoveAdsId);
            // A count above zero on either the remove-ads purchase or the offer purchase stops the
            // method before Pay.
            if (dataPurchase.Count > 0 || dataPurchaseOffer.Count > 0)
            { return; }

            priceShopCloseAds.Pay(Payer, OnPayAds);

        }
                
        void OnPayAds(bool result)
        {
            // Requests the GetADSFree page whatever result the payment reports.
            StaticType.UI.Reaction(Message.RequestPage, Page.GetADSFree);
        }


        

        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);

          

           ShowADS();
        }

        void UpdateInfo()
        {
         

            if (dataToPurchase == null)
            { return; }

            if (skinNameText != null) { skinNameText.text = dataToPurchase.Reference.Name.Translate(); }

            // The informer is created on the first call and only updated after that.
            if (skinInformer != null)
            {
                skinInformer.UpdateItem(dataToPurchase);
            }
            else
            {
                skinInformer = UIItemType.ItemSkinInformer.Create<ItemSkinInformer>(skinInformerPlacer, dataToPurchase);
            }

            // For a locked unit, the unlock button shows only when the unit has a purchase, and
            // the cost text shows that purchase's translated full price.
            if (!dataToPurchase.Available(Payer))
            {
                unlockNowButtonPlacer.gameObject.SetActive((dataToPurchase.DataPurchase != null));

                if (purchaseCost != null && dataToPurchase.DataPurchase != null) { purchaseCost.text = dataToPurchase.DataPurchase.FullPrice.Translate(); }
            }
            else
            {
                unlockNowButtonPlacer.gameObject.SetActive(false);
                // skinInformer is set by this point, because the branch above creates it when it
                // is missing.
                skinInformer.gameObject.SetActive(true);
            }

        }

        void SetupCurrentPurchase(DataUnitHero unit)
        {
            // The previous unit is unsubscribed first, so only the held unit's changes drive
            // UpdateInfo and UpdateItemsOrders.
            if (dataToPurchase != null)
            {
                if (dataToPurchase.DataPurchase != null)
                {
                    dataToPurchase.DataPurchase.OnChangedItem -= UpdateInfo;
                    dataToPurchase.DataPurchase.OnChangedItem -= UpdateItemsOrders;
                }
                
                dataToPurchase.OnChangedItem -= UpdateInfo;
            }

            dataToPurchase = unit;

            if (dataToPurchase != null)
            {
                if (dataToPurchase.DataPurchase != null)
                {
                    dataToPurchase.DataPurchase.OnChangedItem += UpdateInfo;
                    // A change on the purchase also re-sorts the list, so a unit that has just
                    // been bought moves into the available group.
                    dataToPurchase.DataPurchase.OnChangedItem += UpdateItemsOrders;
                }
                dataToPurchase.OnChangedItem += UpdateInfo;
                // The scroll buttons continue from the clicked unit; List.IndexOf gives -1 when
                // the unit is not in the list.
                currentItem = dataUnits.Items.IndexOf(dataToPurchase);
            }
        }

        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);
            switch (message)
            {
                case Message.ItemClick:
                    // ItemClick carries the clicked unit as parameter 0; UpdateInfo runs after the
                    // swap so that it reads the new unit.
                    SetupCurrentPurchase(parameters.Get<DataUnitHero>(0));
                    UpdateInfo();
                    break;

            }
        }



        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Removes the handlers from the held unit so its events no longer call into this
            // window after it is destroyed.
            if (dataToPurchase != null)
            {
                if (dataToPurchase.DataPurchase != null)
                {
                    dataToPurchase.DataPurchase.OnChangedItem -= UpdateInfo;
                    dataToPurchase.DataPurchase.OnChangedItem -= UpdateItemsOrders;
                }

                dataToPurchase.OnChangedItem -= UpdateInfo;
            }
        }

     
    }
}
