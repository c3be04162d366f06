/*
 * Runs a two-tab shop. The units tab shows one view per unit, and the others tab shows the
 * levelled grades of permanent bonuses placed in the shop. AfterShow loads the data, builds each
 * view collection only when it is missing or empty, and opens the tab chosen by the first show
 * parameter. Switching tabs adds change handlers for the visible tab's data and removes those of
 * the other tab. AfterHide and OnDestroy remove the handlers, and AfterHide may also start a
 * paid-ad flow that runs only on some closes. Bonus grades are ordered into three groups before
 * their views are created or reordered.
 */
using CyreLor.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace CyreLor
{
    public class WindowShopMergeGame : CyreLor.UI.Window
    {
        /// <summary>
        /// The three delegate types are passed into the item views created below, so an item can
        /// open the gem shop, open currency exchange or show the no-slot caption through this
        /// window.
        /// </summary>
        public delegate void OpenGemShopWindow();
        public delegate void OpenExchangeWindowFromShop();
        public delegate void ShowNoSlotCaptionDelegate();
        /// <summary>
        /// Selects how UpdateUnitItemsView culls unit items; TypeA turns each item's visibility on
        /// or off against scrollSeparator.
        /// </summary>
        public enum OptimazingType
        {
            None = 0,
            TypeA = 1,
            TypeB = 2,
        }

        [SerializeField]
        private ReferencePriceAds priceShopCloseAds;
        /// <summary>
        /// Sent as the first argument of the ShowSimplePanel event in ShowNoSlotCaption.
        /// </summary>
        [SerializeField]
        private int timeToShowNoSlotCaption = 2;
        /// <summary>
        /// Resource that counts shop closes; ShowADS increments it and shows an ad only on some of
        /// them.
        /// </summary>
        [SerializeField]
        private string dataResourceCloseCounterId = "resources.shopCloseCount";
        [SerializeField]
        private string dataPurchaseRemoveAdsId = "zalrarel.mergeship.purchases.adsremove";
        [SerializeField]
        private string dataPurchaseVIPId = "zalrarel.mergeship.purchases.vip";
        /// <summary>
        /// Stores the day of the year on which the ad-free offer page was last requested.
        /// </summary>
        [SerializeField]
        private string getFreeADSDateTimeId = "longs.removeadsDate";

        [Space]
        [SerializeField]
        private OptimazingType optimisation;
        [SerializeField]
        private RectTransform scrollSeparator;
        [SerializeField]
        private ScrollRect unitsScroller;
        [SerializeField]
        private ContentSizeFitter unitsSizeFitter;
        [SerializeField]
        private VerticalLayoutGroup unitsGroup;
        [SerializeField]
        private ScrollRect bonusesScroller;
        [SerializeField]
        private ContentSizeFitter bonusesSizeFitter;
        [SerializeField]
        private VerticalLayoutGroup bonusesGroup;

        [Space]
        [Header("UNITS TAB")]
        [SerializeField]
        private Button btnTabUnits;
        [SerializeField]
        private Image imgTabUnits;
        [SerializeField]
        private Image imgTabUnitsDisabled;
        [SerializeField]
        private RectTransform unitElementsPlacer;
        [SerializeField]
        private RectTransform unitPlacer;
        [Space]
        [Header("OHERS TAB")]
        [SerializeField]
        private Button btnTabOthers;
        [SerializeField]
        private Image imgTabOthers;
        [SerializeField]
        private Image imgTabOthersDisabled;
        [SerializeField]
        private RectTransform othersElementsPlacer;
        [SerializeField]
        private RectTransform othersPlacer;
        [Space]
        [Header("NOSLOTS CAPTION")]
        [SerializeField]
        private RectTransform noSlotsCaptionPlacer;

        private DataUnits dataUnits;
        private DataPermanentBonuses dataPermanentBonuses;
        private DataResources dataResources;
        private DataTutorial dataTutorial;
        /// <summary>
        /// Maps each shop grade to the permanent bonus that owns it. It is filled only on the call
        /// to ResortBonuses that creates it, so later sorts add no duplicate keys. CreateOtherView
        /// depends on this map.
        /// </summary>
        private Dictionary<ReferenceBonusGrade, DataPermanentBonus> bonusPair;
        /// <summary>
        /// Shop grades in display order: current grades, then later grades, then the rest, each
        /// group sorted by level.
        /// </summary>
        private List<ReferenceBonusGrade> dataBonuses;
        private Dictionary<DataUnit, ItemShopUnitMergeGames> unitsItems;
        private Dictionary<ReferenceBonusGrade, ItemShopOthersMergeGames> bonusItems;
        private DataSlots dataSlots;
        private DataLong lastADSShowDate;


        private Coroutine showNoSlotsCaptionCorutine;
        private Coroutine updateFrame;

        private void OpenExchangeWindow()
        {
            Event(Message.SetPage, new object[] { Page.CurrencyExchange, Page.Shop });
        }
        private void OpenGemShop()
        {
            Event(Message.SetPage, new object[] { Page.GemShop, Page.Shop });
        }

        protected override void Awake()
        {
            base.Awake();

            btnTabUnits.onClick.AddListener(TweenUnitsButton);
            btnTabOthers.onClick.AddListener(TweenOthersButton);

            dataSlots = this.GetDatas<DataSlots>(ReferenceType.Slots);
            lastADSShowDate = GetData<DataLong>(ReferenceType.Longs, getFreeADSDateTimeId);
        }

        public void ShowNoSlotCaption()
        {
            // The panel text puts the slot count on both sides of the slash.
            Event(Message.ShowSimplePanel, new object[] { this.timeToShowNoSlotCaption, dataSlots.Items.Count.ToString() + "/" + dataSlots.Items.Count.ToString() });
        }

        private void TweenUnitsButton()
        {
            // The tab switch runs as the scale tween's callback.
            this.btnTabUnits.transform.TweenScale(OnUnitsActivate, TweenMode.PingPong, 1);
         }
        private void TweenOthersButton()
        {
            this.btnTabOthers.transform.TweenScale(OnOthersActivate, TweenMode.PingPong, 1);
         }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);

            if(dataTutorial == null)
            {
                dataTutorial = GetData<DataTutorial>(ReferenceType.Tutorials, "tutorials.main");
            }

            // The lists scroll vertically only after the main tutorial is completed.
            unitsScroller.vertical = dataTutorial.IsCompleted;
            bonusesScroller.vertical = dataTutorial.IsCompleted;

                // Unit and bonus data are loaded, and the bonuses sorted, only when the common
                // profile exists; otherwise dataUnits and dataBonuses can stay null, and
                // UpdateUnits and UpdateOthers then build nothing.
                if (ExtensionsBase.Exists(StaticType.ProfileCommon))
                {
                    dataUnits = this.GetDatas<DataUnits>(ReferenceType.Units);
                    dataPermanentBonuses = this.GetDatas<DataPermanentBonuses>(ReferenceType.PermatentBonuses);
                    ResortBonuses();
                }


                dataResources = GetDatas<DataResources>(ReferenceType.Resources);

            PanelPlayer.Instance.Set(dataResources.Reference.FilterShops);

            UpdateUnits();
            UpdateOthers();

            // A first show parameter of 1 opens the others tab; any other value opens the units
            // tab.
            if (parameters.Get<int>(0) == 1)
            {
                OnOthersActivate();
            }
            else
            {
                OnUnitsActivate();
            }

        }

        private void ResortBonuses()
        {
            if (ExtensionsBase.Exists(StaticType.ProfileCommon))
            {

                if (dataBonuses == null)
                {
                    dataBonuses = new List<ReferenceBonusGrade>();
                }
                else
                {
                    dataBonuses.Clear();
                }

                if (dataPermanentBonuses != null)
                {
                    var mustAdd = true;
                    // mustAdd is false only on the call that creates bonusPair, which is the only
                    // time grades are added to it.
                    if (bonusPair == null)
                    {
                        bonusPair = new Dictionary<ReferenceBonusGrade, DataPermanentBonus>();
                        mustAdd = false;
                    }

                    var currentBonuses = new List<ReferenceBonusGrade>();
                    var nextBonuses = new List<ReferenceBonusGrade>();
                    var maxedBonusses = new List<ReferenceBonusGrade>();

                    foreach (DataPermanentBonus bonus in dataPermanentBonuses.Items)
                    {
                        if (bonus.Reference.Place == BonusPlace.Shop)
                        {
                            foreach (var grade in bonus.Reference.Grades.Items)
                            {
                                var g = (ReferenceBonusGrade)grade;

                                // Grades above the next grade's level go to the next group, the
                                // grade one above the current grade goes to the current group, and
                                // all other grades go to the maxed group. Example: Grade 2 with a
                                // next grade at level 3 and grade levels 1..5 sends 4 and 5 to
                                // next, 3 to current, and 1 and 2 to maxed.
                                if(bonus.NextGrade != null
                                    && g.Level > bonus.NextGrade.Level)
                                {
                                    nextBonuses.Add(g);
                                }
                                else if (g.Level == bonus.Grade + 1)
                                {
                                    currentBonuses.Add(g);
                                }
                                else
                                {
                                    maxedBonusses.Add(g);
                                }
                                if (!mustAdd)
                                {
                                    bonusPair.Add(g, bonus);
                                }
                            }
                        }
                    }

                    // Each group is sorted by level alone and then appended, so grades from
                    // different bonuses mix inside a group, but the current, next and maxed order
                    // is kept.
                    currentBonuses.Sort((p1, p2) => p1.Level.CompareTo(p2.Level));
                    nextBonuses.Sort((p1, p2) => p1.Level.CompareTo(p2.Level));
                    maxedBonusses.Sort((p1, p2) => p1.Level.CompareTo(p2.Level));

                    dataBonuses.AddRange(currentBonuses);
                    dataBonuses.AddRange(nextBonuses);
                    dataBonuses.AddRange(maxedBonusses);

                }
            }
         }

        protected override void AfterHide(object[] parameters)
        {
            base.AfterHide(parameters);

            // All handlers that either tab may have added are removed here, whichever tab was
            // open.
            if(dataUnits != null)
            {
                dataUnits.OnChangedCollection -= OnUnitsChanged;
            }

            if (dataPermanentBonuses != null)
            {
                dataPermanentBonuses.OnChangedCollection -= OnOthersChanged;
                dataPermanentBonuses.OnChangedCollection -= OnBonusDataChanged;
                dataPermanentBonuses.OnChangedCollection -= UpdateOthers;
            }


            ShowADS();
            // The ShowSimplePanel event is sent after ShowADS has run.
            Event(Message.ShowSimplePanel, new object[] { true });
        }

        private void ShowADS()
        {
            // Time.time counts seconds since startup, so in the first 30 seconds a close does not
            // even advance the counter.
            if(UnityEngine.Time.time <= 30.0f)
            {
                return;
            }

            var counter = GetData<DataResource>(ReferenceType.Resources, dataResourceCloseCounterId);
            counter.Increment(1);

            var showCount = GetData<DataLong>(ReferenceType.Longs, "longs.ads.onclosesshop");

            // An ad is offered only when the close count is a multiple of the configured step.
            // Example: with a step of 3, counts 3, 6 and 9 go on and 7 returns.
            if (counter.Value % showCount.Value != 0)
            {
                return;
            }

            // A remove-ads purchase or a VIP purchase with a count above zero stops the ad.
            var purchase = GetData<DataPurchase>(ReferenceType.Purchases, dataPurchaseRemoveAdsId);

            if (purchase.Count > 0)
            {
                return;
            }

            purchase = GetData<DataPurchase>(ReferenceType.Purchases, dataPurchaseVIPId);
            
            if (purchase.Count > 0)
            {
                return;
            }

            priceShopCloseAds.Pay(Payer, OnPayAds);
        }

        private void OnPayAds(bool result)
        {
            // The result is not checked. The offer page is requested at most once per day-of-year
            // value, because only that number is stored and compared.
            if (System.DateTime.Now.DayOfYear == lastADSShowDate.Value)
            {
                return;
            }

            lastADSShowDate.Set(System.DateTime.Now.DayOfYear);

            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, new object[]{Page.GetADSFree});
        }

        private void UpdateUnits()
        {
            // Views are built only when the dictionary is missing or empty; once it has items, a
            // later call changes nothing.
            if (unitsItems == null || unitsItems.Count == 0)
            {
                if(dataUnits != null)
                {
                    unitsItems = new Dictionary<DataUnit, ItemShopUnitMergeGames>();
                    foreach (Data unit in dataUnits.Items)
                    {
                            unitsItems.Add((DataUnit)unit, CreateUnitView(unit) );
                    }
                }
                return;
            }
        }
        public void UpdateBonusItemsView()
        {
        }
        private void OnDrawGizmos()
        {
            // Draws the separator's outline through its four world corners as lines in the editor.
            Vector3[] v = new Vector3[4];
            this.scrollSeparator.GetWorldCorners(v);
            Debug.DrawLine(v[0], v[1], Color.yellow);
            Debug.DrawLine(v[1], v[2], Color.yellow);
            Debug.DrawLine(v[2], v[3], Color.yellow);
            Debug.DrawLine(v[3], v[0], Color.yellow);
        }

        public void UpdateUnitItemsView()
        {
            // Once unit items exist, the size fitter and the vertical layout group are turned off,
            // so they stop recomputing the content's layout.
            if(unitsItems.Count > 0)
            {
                if (this.unitsSizeFitter.enabled)
                {
                    this.unitsSizeFitter.enabled = false;
                }
                if (this.unitsGroup.enabled)
                {
                    this.unitsGroup.enabled = false;
                }
            }

            switch (optimisation)
            {
                case OptimazingType.TypeA:
                    {

                        UpdateUnitItemsViewTypeA();
                        break;
                    }
                case OptimazingType.TypeB:
                    {
                        break;
                    }
            }
        }

        private void UpdateUnitItemsViewTypeA()
        {
            foreach (var item in unitsItems)
            {
                item.Value.SetVisibleInRect(scrollSeparator);
            }
        }
        private void UpdateBonusItemsViewTypeA()
        {
            foreach (var item in bonusItems)
            {
                item.Value.SetVisibleInRect(scrollSeparator);
            }
        }
        private void UpdateOthers()
        {
            // dataBonuses is null until ResortBonuses has run in AfterShow, so without the profile
            // no bonus views are made.
            if (dataBonuses != null)
            {
                if (bonusItems == null || bonusItems.Count == 0)
                {
                    // Sorts again before building so the views are created in the current order.
                    ResortBonuses();
                    bonusItems = new Dictionary<ReferenceBonusGrade, ItemShopOthersMergeGames>();
                    foreach (var bonus in dataBonuses)
                    {
                        // Grades at level 0 get no view. OnBonusDataChanged skips them too, so its
                        // dictionary lookups find only keys that were built here.
                        if (bonus.Level > 0)
                        {
                            bonusItems.Add(bonus, CreateOtherView(bonus));
                        }
                    }
                    return;
                }
            }
        }

        private void OnBonusDataChanged()
        {
            if (dataBonuses != null)
            {
                ResortBonuses();
                var index = 0;
                foreach (var bonus in dataBonuses)
                {
                    if(bonus.Level > 0)
                    {
                        // The index is raised before it is used, so the first visible grade gets
                        // sibling index 1. Example: levels 0, 2 and 1 in sorted order put the
                        // level-2 view at 1 and the level-1 view at 2.
                        index++;
                        var otherView = bonusItems[bonus];
                        otherView.gameObject.transform.SetSiblingIndex(index);
                    }
                    
                }
            }
        }

        private ItemShopUnitMergeGames CreateUnitView(Data unit)
        {
            var view = unitElementsPlacer.Create<ItemShopUnitMergeGames>(UIItemType.ItemShopUnit, (DataUnit)unit, new ShowNoSlotCaptionDelegate(ShowNoSlotCaption), new OpenGemShopWindow(OpenGemShop));
            return view;
        }
        private ItemShopOthersMergeGames CreateOtherView(ReferenceBonusGrade bonus)
        {
            // bonusPair must already hold this grade, which ResortBonuses adds on its first run.
            var view = othersElementsPlacer.Create<ItemShopOthersMergeGames>(UIItemType.ItemShopOthers, bonus, bonusPair[bonus], new OpenExchangeWindowFromShop(OpenExchangeWindow));
            return view;
        }

        private void OnUnitsActivate()
        {

            if (dataUnits != null)
            {
                // Unit changes are handled only while this tab is active; the others-tab handlers
                // are removed below.
                dataUnits.OnChangedCollection += OnUnitsChanged;
            }

            imgTabUnits.gameObject.SetActive(true);
            imgTabUnitsDisabled.gameObject.SetActive(false);
            unitPlacer.gameObject.SetActive(true);
            imgTabOthers.gameObject.SetActive(false);
            imgTabOthersDisabled.gameObject.SetActive(true);
            othersPlacer.gameObject.SetActive(false);

            if (dataPermanentBonuses != null)
            {
                dataPermanentBonuses.OnChangedCollection -= OnBonusDataChanged;
                dataPermanentBonuses.OnChangedCollection -= UpdateOthers;

            }

        }
        private void OnOthersActivate()
        {

            if (dataPermanentBonuses != null)
            {
                // Bonus changes both rebuild the views when none exist yet and reorder the
                // existing views.
                dataPermanentBonuses.OnChangedCollection += UpdateOthers;
                dataPermanentBonuses.OnChangedCollection += OnBonusDataChanged;
            }

            imgTabUnits.gameObject.SetActive(false);
            imgTabUnitsDisabled.gameObject.SetActive(true);
            unitPlacer.gameObject.SetActive(false);
            imgTabOthers.gameObject.SetActive(true);
            imgTabOthersDisabled.gameObject.SetActive(false);
            othersPlacer.gameObject.SetActive(true);

            // Sends an OthersClick reaction to the UI whenever this tab opens, including when
            // AfterShow opens it.
            ExtensionsBase.Reaction(StaticType.UI, Message.OthersClick);

            if (dataUnits != null)
            {
                dataUnits.OnChangedCollection -= OnUnitsChanged;
            }
        }

        private void OnUnitsChanged()
        {
            UpdateUnits();
        }

        private void OnOthersChanged()
        {
            UpdateOthers();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Removes the same handlers as AfterHide in case the window is destroyed while shown.
            if (dataUnits != null)
            {
                dataUnits.OnChangedCollection -= OnUnitsChanged;
            }

            if (dataPermanentBonuses != null)
            {
                dataPermanentBonuses.OnChangedCollection -= OnOthersChanged;
                dataPermanentBonuses.OnChangedCollection -= OnBonusDataChanged;
                dataPermanentBonuses.OnChangedCollection -= UpdateOthers;
            }
        }
    }
}
