/*
 * Fills the settings window each time it is shown with the version, nickname and player id, and
 * sets whether the rate-us and free-ads buttons are visible. The nickname, id and offer records
 * are resolved once in Awake. The rate-us flag and the ad-removal purchase are looked up again on
 * every UpdateData. UpdateToggleStrings relabels the sound, music and vibration toggles from their
 * current state; it is public and is not called within this class.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowSettings : Window
    {
        /// <summary>
        /// Ids resolved against the data references; the strings are defaults that the inspector
        /// can override.
        /// </summary>
        [SerializeField]
        private string dataUserNameStringId = "strings.login";
        [SerializeField]
        private string dataUserIdRefId = "strings.playerId";
        [SerializeField]
        private string rateUsId = "bools.rateUs";
        [SerializeField]
        private string dataPurchaseRemoveAdsId = "zalrarel.mergeship.purchases.adsremove";

        [SerializeField]
        private string dataPurchaseOfferId = "zalrarel.citygangs.offers.ironman";

        [SerializeField]
        private Toggle soundSwitcherToggle;

        [SerializeField]
        private Toggle musicSwitcherToggle;

        [SerializeField]
        private Toggle vibrationSwitcherToggle;

        [SerializeField]
        private RectTransform freeADSButtonRect;

        [SerializeField]
        private RectTransform rateUsButton;

        [SerializeField]
        private TextMeshProUGUI soundSwitcherText;

        [SerializeField]
        private TextMeshProUGUI musicSwitcherText;

        [SerializeField]
        private TextMeshProUGUI vibrationSwitcherText;

        [SerializeField]
        private TextMeshProUGUI userNickNameText;

        [SerializeField]
        private TextMeshProUGUI appVersionText;

        [SerializeField]
        private TextMeshProUGUI userIDText;

        /// <summary>
        /// Nickname record, resolved from dataUserNameStringId.
        /// </summary>
        private DataString dataString;

        private DataString dataStringUserId;

        private DataPurchase dataPurchaseOffer;

        protected override void Awake()
        {
            base.Awake();
            dataStringUserId = ReferenceType.Strings.GetData<DataString>(dataUserIdRefId);
            dataString = ReferenceType.Strings.GetData<DataString>(dataUserNameStringId);
            dataPurchaseOffer = ReferenceType.Purchases.GetData<DataPurchase>(dataPurchaseOfferId);
        }

        /// <summary>
        /// Picks the on or off caption for each of the three toggles from isOn and translates it,
        /// so a label follows its toggle only when this is called after a change.
        /// </summary>
        public void UpdateToggleStrings()
        {
            if(soundSwitcherToggle.isOn)
            {
                soundSwitcherText.text = "caption_sound_on".Translate();
            }
            else
            {
                soundSwitcherText.text = "caption_sound_off".Translate();
            }

            if (musicSwitcherToggle.isOn)
            {
                musicSwitcherText.text = "caption_music_on".Translate();
            }
            else
            {
                musicSwitcherText.text = "caption_music_off".Translate();
            }

            if(vibrationSwitcherToggle.isOn)
            {
                vibrationSwitcherText.text = "caption_vibration_on".Translate();
            }
            else
            {
                vibrationSwitcherText.text = "caption_vibration_off".Translate();
            }
        }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            UpdateData();
        }

        private void OnSoundSwitch()
        {
        }

        private void OnMusicSwitch()
        {
        }

        private void OnSoundSwitchTween()
        {
            // Plays a ping-pong scale tween on the toggle, with OnSoundSwitch as its callback.
            soundSwitcherToggle.transform.TweenScale(OnSoundSwitch, TweenMode.PingPong, 1);
        }

        private void OnMusicSwitchTween()
        {
            musicSwitcherToggle.transform.TweenScale(OnMusicSwitch, TweenMode.PingPong, 1);
        }

        private void UpdateData()
        {
            if (appVersionText)
            {
                // Translated caption, a colon and the version, e.g. a caption of Version with
                // version 1.2 gives "Version: 1.2".
                appVersionText.text = "c_version".Translate() + ": " + StaticType.DevelopmentInfo.Instance<IDevelopmentInfo>().Version;
            }

            if (userNickNameText)
            {
                userNickNameText.text = dataString.Value;
            }

            if (userIDText)
            {
                userIDText.text = "c_id".Translate() + ": " + dataStringUserId.Value;
            }

            // Fetched on each refresh; the button hides once the flag is true and stays as it is
            // when the record is missing.
            DataBool data = ReferenceType.Bools.GetData<DataBool>(rateUsId);
            if(rateUsButton != null && data != null)
            {
                rateUsButton.gameObject.SetActive(!data.Value);
            }

            // Free-ads button shows only if the ad-removal record exists and neither it nor the
            // offer has a Count of 1 or more; counts 0 and 0 show it, 0 and 1 hide it.
            DataPurchase removeAds = ReferenceType.Purchases.GetData<DataPurchase>(dataPurchaseRemoveAdsId);
            if(freeADSButtonRect != null)
            {
                freeADSButtonRect.gameObject.SetActive(removeAds != null && removeAds.Count < 1 && dataPurchaseOffer.Count < 1);
            }
        }
    }
}
