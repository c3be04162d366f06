/*
 * Drives the main menu: it starts a battle, upgrades the tower, shows whether the next tower grade
 * is affordable and opens the daily bonus page once a new day has begun. UpdateData runs on Start
 * and on every show. Its first run loads the gold and tower data and subscribes to their changes,
 * so any later change re-runs it. A build click plays a scale tween and then upgrades the tower
 * with the window's Payer.
 */
using CyreLor.UI;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.HERO
{
    public class WindowMainMenuFlappyHero : Window
    {
        [SerializeField]
        private Button getADSGoldButton;
        [SerializeField]
        private string dataADSActionId = "ads.get_gold";
        [SerializeField]
        private Button gameStart;
        [SerializeField]
        private Button buildButton;
        [SerializeField]
        private RectTransform buildInCaptionPlacer;
        [SerializeField]
        private string dataTowerId = "towers.main";
        [SerializeField]
        private string goldResourceID = "resources.gold";
        [SerializeField]
        private string dailyLongsId = "longs.daily";
        [SerializeField]
        private string dailyDatesBeforeId = "longs.daily.days";
        [SerializeField]
        private TextMeshProUGUI adsAmountText;
        [SerializeField]
        private TextMeshProUGUI buildInAmountText;
        [SerializeField]
        private TextMeshProUGUI buildCostAmountText;
        DataLong dailyCurrent;
        DataLong dailyDaysBefore;
        [SerializeField]
        private RateUsHelperHero rateUsHelper;

        DataResource dataGold;
        DataTowerHero dataTower;


        void OnStartGameClick()
        {
            UI.Event(Message.ToBattle);
        }

        void OnTweenBuildButton()
        {
            buildButton.transform.TweenScale(OnBuildClick);
        }

        void OnBuildClick()
        {
            this.dataTower.Upgrade(Payer);
        }

        protected override void Awake()
        {
            base.Awake();

            if (buildButton != null)
            {
                this.buildButton.onClick.AddListener(OnTweenBuildButton);
            }

            if (gameStart != null)
            {
                this.gameStart.onClick.AddListener(OnStartGameClick);
            }
        }

        /// <summary>
        /// Removes the change subscriptions made in UpdateData.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (this.dataTower != null)
            {
                this.dataTower.OnChangedItem -= UpdateData;
            }

            if (this.dataGold != null)
            {
                this.dataGold.OnChangedItem -= UpdateData;
            }
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            UpdateData();

        }

        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);

            if (message == Message.UpdateDaily)
            {
                // Both daily values are fetched on the first UpdateDaily message and then cached.
                if (dailyCurrent == null)
                {
                    this.dailyCurrent = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, dailyLongsId);
                }

                if (dailyDaysBefore == null)
                {
                    this.dailyDaysBefore = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, dailyDatesBeforeId);
                }

                // Day number counted from year 1 compared with the stored day of the last collect.
                long dateNow = System.DateTime.Now.Ticks / TimeSpan.TicksPerDay;

                // Opens DailyBonus with Base as the return page only when today's number is past
                // the stored one. For example, stored 100 and today 101 opens it, while the same
                // day does not.
                if (dateNow > dailyDaysBefore.Value)
                {
                    UI.Reaction(Message.RequestPage, Page.DailyBonus, Page.Base);
                }
            }
        }

        protected override void Start()
        {
            base.Start();
            UpdateData();

        }

        void UpdateData()
        {
            // Subscribing only inside the null check means each data object gets one handler
            // however often UpdateData runs.
            if (dataGold == null)
            {
                this.dataGold = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, this.goldResourceID);

                if (dataGold != null)
                {
                    this.dataGold.OnChangedItem += UpdateData;
                }
            }

            if (dataTower == null)
            {
                this.dataTower = ExtensionsBase.GetData<DataTowerHero>(ReferenceType.Towers, this.dataTowerId);

                if (dataTower != null)
                {
                    this.dataTower.OnChangedItem += UpdateData;
                }
            }

            // At the top grade, both the build button and the shortfall caption are hidden.
            if (!dataTower.Max)
            {
                // If Payer can pay the current grade's price, the button shows its cost. Otherwise
                // the caption shows the gold missing; for example, price 250 and gold 100 show
                // 150.
                if (dataTower.CurrentGrade.Price.Check(Payer))
                {
                    if (buildCostAmountText != null)
                    {
                        buildCostAmountText.text = dataTower.CurrentGrade.Price.GetAmount(Payer).ToString();
                    }
                    buildButton.gameObject.SetActive(true);
                    buildInCaptionPlacer.gameObject.SetActive(false);
                }
                else
                {
                    if (buildInAmountText != null)
                    {
                        buildInAmountText.text = (dataTower.CurrentGrade.Price.GetAmount(Payer) - this.dataGold.Value).ToString();
                    }

                    buildButton.gameObject.SetActive(false);
                    buildInCaptionPlacer.gameObject.SetActive(true);
                }
            }
            else
            {
                buildButton.gameObject.SetActive(false);
                buildInCaptionPlacer.gameObject.SetActive(false);
            }
            // Runs on every refresh, including each gold or tower change.
            rateUsHelper.Init(Payer);
        }

    }
}
