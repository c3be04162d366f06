/*
 * Shows the multiplier for one setting's bonus summary. In play mode Start gets the summary for
 * the serialized setting, subscribes UpdateInfo to its changes and shows it once. OnDestroy
 * removes the subscription.
 */
namespace CyreLor.UI
{
    using CyreLor;
    using TMPro;
    using UnityEngine;

    public class PanelBuff : UIBase
    {
        #region Fields
        [SerializeField] private SettingName settingName = SettingName.Speed;
        [SerializeField] private TextMeshProUGUI value;
        private DataBonusSummary summary;
        #endregion

        #region Methods
        #region MonoBehaviour
        private void Start()
        {
            if(!Application.isPlaying) return;
            this.summary = ExtensionsBase.Instance<ISummaryInfo>(StaticType.SummaryInfo).GetSummary(this.settingName);

            if(this.summary != null)
            {
                this.summary.OnChanged += this.UpdateInfo;
                this.UpdateInfo();
            }
        }

        private void OnDestroy()
        {
            if(this.summary != null) this.summary.OnChanged -= this.UpdateInfo;
        }
        #endregion

        private void UpdateInfo()
        {
            // The panel stays hidden unless the bonus is above 1. The text shows the bonus rounded
            // by Round(2), with an "x" in front.
            this.gameObject.SetActive(this.summary.Bonus > 1f);
            this.value.text = $"x{this.summary.Bonus.Round(2)}";
        }
        #endregion
    }
}
