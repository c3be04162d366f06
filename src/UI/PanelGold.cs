/*
 * Shows the gold amount, earnings per second and a VIP button. Start subscribes UpdateEarnings to
 * each bonus summary found and to slot collection changes. It subscribes OnUpdate to gold changes
 * and OnUpdateVIP to the VIP purchase, calling each refresh once to show the first values.
 * OnDestroy undoes every subscription and drops the references.
 */
namespace CyreLor.UI
{
    using System;
    using CyreLor;
    using System.Collections.Generic;
    using TMPro;
    using UnityEngine;

    public class PanelGold : UIBase
    {
        #region Fields
        [SerializeField] private string         dataVipId = "zalrarel.mergeship.purchases.vip";
        [SerializeField] private TextMeshProUGUI value;
        [SerializeField] private TextMeshProUGUI delta;
        [SerializeField] private Transform      valueTransform;
        [SerializeField] private GameObject     vipButton;

        /// <summary>
        /// Changes to the summaries for these settings trigger an earnings refresh.
        /// </summary>
        [SerializeField] private SettingName[] settingNames  = new SettingName[] { SettingName.Speed, SettingName.Earning };

        private DataPurchase                  dataVip;
        private DataSlots                     dataSlots;
        private DataResource                  dataGold;
        private List<DataBonusSummary>        summaries = new List<DataBonusSummary>();


        private float                         lastTimeUpdateGold;
        private float                         lastTimeUpdateEarning;
        #endregion

        #region Methods
        #region MonoBehaviour

        private void Start()
        {
            // Summaries are subscribed only when the summary service exists; a setting with no
            // summary is skipped.
            if(ExtensionsBase.Exists(StaticType.SummaryInfo))
            {
                foreach(var name in this.settingNames)
                {
                    var summary = ExtensionsBase.Instance<ISummaryInfo>(StaticType.SummaryInfo).GetSummary(name);
                    if(summary != null)
                    {
                        summary.OnChanged += this.UpdateEarnings;
                        this.summaries.Add(summary);
                    }
                }
            }                 
            this.dataSlots = ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots);
            if(this.dataSlots != null)
            {
                this.dataSlots.OnChangedCollection += this.UpdateEarnings;
                this.UpdateEarnings();
            }
            this.dataGold = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.gold");
            if(this.dataGold != null)
            {
                this.dataGold.OnChangedItem += this.OnUpdate;
                this.UpdateGold();
            }
            this.dataVip = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, this.dataVipId);
            if(this.dataVip != null)
            {
                this.dataVip.OnChangedItem += this.OnUpdateVIP;
                this.OnUpdateVIP();
            }
        }

        private void OnUpdateVIP()
        {
            if(this.vipButton != null)
            {
                 // The VIP button shows only while the VIP purchase count is zero or less.
                 this.vipButton.gameObject.SetActive(this.dataVip.Count <= 0);
            }
        }

        private void OnDestroy()
        {
            if(this.dataSlots != null)
            {
                this.dataSlots.OnChangedCollection -= this.UpdateEarnings;
                this.dataSlots = null;
            }
            if(this.dataGold != null)
            {
                this.dataGold.OnChangedItem -= this.OnUpdate;
                this.dataGold = null;
            }
            if(this.dataVip != null)
            {
                this.dataVip.OnChangedItem -= this.OnUpdateVIP;
                this.dataVip = null;
            }
            foreach(var summary in this.summaries)
            {
                summary.OnChanged -= this.UpdateEarnings;
            }
            this.summaries.Clear();
            this.summaries = null;
        }

        #endregion
        private void UpdateGold()
        {
            var time = Time.time;
            // Time.time does not change within a frame, so several change events in one frame
            // refresh the text only once.
            if(this.lastTimeUpdateGold == time) return;
            this.lastTimeUpdateGold = time;

            this.value.text = this.dataGold.Value.ToFormatNumber();
        }
        /// <summary>
        /// The value text scales to 1.14 and back over 0.08 s in a ping-pong tween, with UpdateGold
        /// passed as the tween's callback.
        /// </summary>
        private void OnUpdate() => this.valueTransform.TweenScale(this.UpdateGold, 1.14f, 0.08f, TweenMode.PingPong, 1);

        private void UpdateEarnings()
        {
            var time = Time.time;
            if(this.lastTimeUpdateEarning == time) return;
            this.lastTimeUpdateEarning = time;

            // Earnings per second from the slots data, followed by the translated seconds label.
            if(this.delta != null) this.delta.text = $"{this.dataSlots.EarningInSecond.ToFormatNumber()}/{"label_sec".Translate()}";
        }
        #endregion
    }
}
