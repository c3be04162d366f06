/*
 * Runs the skin selection window for crowd units. Awake wires the buttons and looks up the shared
 * data records. The first AfterShow builds one ItemSkin per unit, keyed by unit Id. Every show
 * re-sorts the units and selects the one in use. Item clicks arrive through Reaction, which
 * switches the unit being inspected and keeps its change handlers attached. Closing by any route
 * runs the ad logic in ShowADS.
 */
using DORLERA.UI;
using System;
using System.Collections.Generic;
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowSkins : Window
    {
        [Space]
        [SerializeField]
        private string dataPurchaseRemoveAdsId = "zalrarel.citygangs.removeads";
        [SerializeField]
        private string getFreeADSDateTimeId = "zalrarel.citygangs.removeadsDate";
        [SerializeField]
        private string dataPurchaseOfferId = "zalrarel.citygangs.offers.ironman";
        [SerializeField]
        private string dataResourceSkinCloseCountId = "resources.skinCloseCount";
        [SerializeField]
        private string dataLongAdsOnCloseSkinsId = "longs.adsoncloseskins";
        [SerializeField]
        private RectTransform unlockNowButtonPlacer;
        [SerializeField]
        private DragSnapper dragger;
        [SerializeField]
        private Button purchaseButton;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private TextMeshProUGUI purchaseCost;
        [SerializeField]
        private RectTransform skinInformerPlacer;
        [SerializeField]
        private RectTransform root;
        [SerializeField]
        private ToggleGroup skinsToggleGroup;
        [SerializeField]
        private TextMeshProUGUI skinNameText;
        [SerializeField]
        ScrollRect skinsScroller;
        [SerializeField]
        Button scrollLeftButton;
        [SerializeField]
        Button scrollRightButton;

        [SerializeField]
        ReferencePriceAds priceShopCloseAds;
        /// <summary>
        /// Stays null until the first AfterShow. A null value is what tells AfterShow to build the
        /// items, so they are built only once.
        /// </summary>
        private Dictionary<string, ItemSkin> skins = null;
        private ItemSkinInformer skinInformer;
        DataResource dataResourceSkinCloseCount;
        private DataUnitsCrowd dataUnits;
        private DataUnitCrowd dataToPurchase;
        private DataPurchase dataPurchaseOffer;
        private DataLong lastADSShowDate;
        /// <summary>
        /// Index into dataUnits.Items in its sorted order. The scroll buttons and the dragger use
        /// the same index, so it has to follow the order that UpdateItemsOrders sets.
        /// </summary>
        private int currentItem;
        private DataLong dataLongAdsOnCloseSkins;
        /// <summary>
        /// The records are fetched once here and kept for the window's lifetime. AfterShow, ShowADS
        /// and OnPayAds depend on them being set before the window is shown.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            purchaseButton.onClick.AddListener(OnSkinPurchaseTween);
            
            closeButton.onClick.AddListener(OnCloseClick);
            
            // The scroll buttons are optional in the inspector. Each listener is added only when
            // its button is assigned.
            if(scrollLeftButton != null)
            {
                scrollLeftButton.onClick.AddListener(OnLeftScrollTween);
            }

            if(scrollRightButton != null)
            {
                scrollRightButton.onClick.AddListener(OnRightScrollTween);
            }
            
            lastADSShowDate = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, getFreeADSDateTimeId);
            dataPurchaseOffer = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, dataPurchaseOfferId);
            
            dataResourceSkinCloseCount = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, dataResourceSkinCloseCountId);
            dataLongAdsOnCloseSkins = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, dataLongAdsOnCloseSkinsId);
            
            dataUnits = ExtensionsBase.GetDatas<DataUnitsCrowd>(ReferenceType.Units);
        }

        /// <summary>
        /// Hands the real scroll step to TweenScale as its callback, so moving the list happens
        /// through the button's ping-pong scale tween.
        /// </summary>
        private void OnLeftScrollTween()
        {
            if(scrollLeftButton != null)
            {
                scrollLeftButton.transform.TweenScale(OnScrollLeftSkins, TweenMode.PingPong, 1);
            }
        }

        private void OnRightScrollTween()
        {
            if(scrollRightButton != null)
            {
                scrollRightButton.transform.TweenScale(OnScrollRightSkins, TweenMode.PingPong, 1);
            }
        }

        /// <summary>
        /// Steps one item left and stops at 0. It then moves the dragger and selects the ItemSkin
        /// for the unit at that sorted index.
        /// </summary>
        void OnScrollLeftSkins()
        {
            currentItem--;
            if(currentItem < 0 ) currentItem = 0;
            dragger.SetItem(currentItem);
            skins[dataUnits.Items[currentItem].Id].Select();
        }

        void OnScrollRightSkins()
        {
            currentItem++;
            // Clamps at the last item. With 5 skins, an index of 4 stays at 4 when the button is
            // pressed again.
            if(currentItem > skins.Count-1 ) currentItem = skins.Count-1;
            dragger.SetItem(currentItem);
            skins[dataUnits.Items[currentItem].Id].Select();
        }

        /// <summary>
        /// Builds the items on the first show only. Sorting and selecting the in-use unit happen on
        /// every show.
        /// </summary>
        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            ItemSkin selected = null;
            if (skins == null)
            {
                skins = new Dictionary<string, ItemSkin>();

                List<Data> items = dataUnits.Items;
                foreach (DataUnitCrowd dataUnit in dataUnits.Items)
                {
                    // Each new item joins skinsToggleGroup, which lets the toggle group manage
                    // which item is selected.
                    ItemSkin itemForHire = ExtensionMethods.Create<ItemSkin>(UIItemType.ItemSkin, root, dataUnit, skinsToggleGroup);

                    if (dataUnit.Used)
                    {
                        selected = itemForHire;
                        if (skinNameText != null)
                        {
                            skinNameText.text = dataUnit.Reference.Name.Translate();
                        }
                    }
                    // The dictionary uses unit Id as its key, so a repeated Id makes Add throw.
                    skins.Add(dataUnit.Id, itemForHire);
                }
                // The dragger needs the item count before SetItem is called below.
                dragger.ItemCount = skins.Count;
            }
            // Sorting must come before the search below. currentItem is an index into the sorted
            // list, not the original one.
            UpdateItemsOrders();
            if (skins.Count > 0)
            {
                // Picks the first unit marked Used in sorted order. If none is Used, currentItem
                // keeps its earlier value.
                for (int i = 0; i < dataUnits.Items.Count; i++)
                {
                    DataUnitCrowd dataUnit = (DataUnitCrowd)dataUnits.Items[i];
                    if (dataUnit.Used)
                    {
                        currentItem = i;
                        skins[dataUnit.Id].Select();
                        break;
                    }
                }
                dragger.SetItem(currentItem);
            }
        }

        /// <summary>
        /// Orders units so available ones come first, each group sorted by Reference.Order. For
        /// example, A (order 2, available), B (order 1, locked) and C (order 3, available) sort to
        /// A, C, B. Each item's sibling index is then set to its position, so the layout matches
        /// the sorted list. This method is also attached to the selected unit's purchase changes,
        /// so buying a skin moves it into the available group.
        /// </summary>
        void UpdateItemsOrders()
        {
            List<Data> items = dataUnits.Items;
            items.Sort((Data one, Data two) =>
            {
                if (((DataUnitCrowd)two).Available(this.Payer))
                {
                    if (((DataUnitCrowd)one).Available(this.Payer))
                    {
                        return one.Reference.Order.CompareTo(two.Reference.Order);
                    }
                    return 1;
                }
                if (((DataUnitCrowd)one).Available(this.Payer))
                {
                    return -1;
                }
                return one.Reference.Order.CompareTo(two.Reference.Order);
            });
            for (int i = 0; i < items.Count; i++)
            {
                skins[items[i].Id].gameObject.transform.SetSiblingIndex(i);
            }
        }

        private void OnSkinPurchaseTween()
        {
            purchaseButton.transform.TweenScale(OnSkinPurchase, TweenMode.PingPong, 1);
        }

        /// <summary>
        /// Does nothing until a skin has been clicked, because dataToPurchase is set only through
        /// Reaction.
        /// </summary>
        void OnSkinPurchase()
        {
            if (dataToPurchase != null)
            {
                dataToPurchase.DataPurchase.Buy();
            }
        }
        private void OnCloseClick()
        {
            closeButton.transform.TweenScale(OnCloseTweenComplete, TweenMode.PingPong, 1);
        }
        private void OnCloseTweenComplete()
        {
            Close();
        }

        /// <summary>
        /// Every close runs the ad logic, including the close button path, which reaches this
        /// method through Close.
        /// </summary>
        public override void Close(float timeout = -1f)
        {
            base.Close(timeout);
            ShowADS();
        }
        /// <summary>
        /// Skips ads when the remove-ads purchase or the offer purchase has a count above zero.
        /// Otherwise it counts closes and asks for an ad on every Nth one, where N is the value of
        /// dataLongAdsOnCloseSkins. With N = 3, closes 3, 6 and 9 call Pay.
        /// </summary>
        private void ShowADS()
        {
            DataPurchase dataPurchaseRemoveAds = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, dataPurchaseRemoveAdsId);
            if (dataPurchaseRemoveAds.Count > 0 || dataPurchaseOffer.Count > 0)
            {
                return;
            }
            // The counter goes up only when no ad-removing purchase exists. Closes made after such
            // a purchase are not counted.
            dataResourceSkinCloseCount.Increment();
            if (dataResourceSkinCloseCount.Value % dataLongAdsOnCloseSkins.Value == 0)
            {
                priceShopCloseAds.Pay(this.Payer, OnPayAds);
            }
        }
        /// <summary>
        /// Ignores the pay result. It requests the ad-free page at most once while the stored
        /// day-of-year number equals today's. The day is stored before the request is sent.
        /// </summary>
        private void OnPayAds(bool result)
        {
            if(DateTime.Now.DayOfYear == lastADSShowDate.Value)
            {
                return;
            }
            lastADSShowDate.Set(DateTime.Now.DayOfYear);
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.GetADSFree);
        }

        protected override void AfterHide(object[] parameters)
        {
            base.AfterHide(parameters);
            
        }
        /// <summary>
        /// Refreshes the name, the informer and the unlock controls for dataToPurchase. It returns
        /// early when no unit is selected. The informer is created on the first call and updated
        /// after that.
        /// </summary>
        void UpdateInfo()
        {
            if (dataToPurchase == null)
            {
                return;
            }

            if (skinNameText != null)
            {
                skinNameText.text = dataToPurchase.Reference.Name.Translate();
            }

            if (skinInformer != null)
            {
                skinInformer.UpdateItem(dataToPurchase);
            }
            else
            {
                skinInformer = ExtensionMethods.Create<ItemSkinInformer>(UIItemType.ItemSkinInformer, this.skinInformerPlacer, dataToPurchase);
            }

            // A locked unit shows the unlock button only when it has a purchase to sell, and only
            // then fills in the price. An unlocked unit hides the button and makes sure the
            // informer is visible.
            if (!dataToPurchase.Available(Payer))
            {
                unlockNowButtonPlacer.gameObject.SetActive(dataToPurchase.DataPurchase != null);
                if (purchaseCost != null && dataToPurchase.DataPurchase != null)
                {
                    purchaseCost.text = dataToPurchase.DataPurchase.FullPrice.Translate();
                }
            }
            else
            {
                unlockNowButtonPlacer.gameObject.SetActive(false);
                skinInformer.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Handlers are removed from the old unit before new ones are added. Without that, the old
        /// unit's changes would keep refreshing the window, and clicking the same unit twice would
        /// run each handler twice.
        /// </summary>
        void SetupCurrentPurchase(DataUnitCrowd unit)
        {
            if(dataToPurchase != null)
            {
                if(dataToPurchase.DataPurchase != null)
                {
                    dataToPurchase.DataPurchase.OnChangedItem -= this.UpdateInfo;
                    dataToPurchase.DataPurchase.OnChangedItem -= this.UpdateItemsOrders;
                }
                dataToPurchase.OnChangedItem -= this.UpdateInfo;
            }
            dataToPurchase = unit;
            if (dataToPurchase != null)
            {
                if(dataToPurchase.DataPurchase != null)
                {
                    dataToPurchase.DataPurchase.OnChangedItem += this.UpdateInfo;
                    dataToPurchase.DataPurchase.OnChangedItem += this.UpdateItemsOrders;
                }
                dataToPurchase.OnChangedItem += this.UpdateInfo;
                // IndexOf gives -1 if the unit is not in dataUnits.Items.
                currentItem = dataUnits.Items.IndexOf(dataToPurchase);
            }
        }

        /// <summary>
        /// An ItemClick must set the purchase target before UpdateInfo runs, because UpdateInfo
        /// reads dataToPurchase.
        /// </summary>
        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);
            switch (message)
            {
                case Message.ItemClick:
                    SetupCurrentPurchase(parameters.Get<DataUnitCrowd>(0));
                    UpdateInfo();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Removes the handlers from the last selected unit so its data no longer calls into a
        /// destroyed window.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if(dataToPurchase != null)
            {
                if(dataToPurchase.DataPurchase !=  null)
                {
                    dataToPurchase.DataPurchase.OnChangedItem -= this.UpdateInfo;
                    dataToPurchase.DataPurchase.OnChangedItem -= this.UpdateItemsOrders;
                }
                dataToPurchase.OnChangedItem -= this.UpdateInfo;
            }
        }
    }
}
