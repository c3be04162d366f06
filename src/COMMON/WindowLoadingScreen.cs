/*
 * Loading window that shows load progress on a slider and as a whole-number percent label. When
 * the profile is loaded, it sends the player to the privacy-policy page or to the base page,
 * depending on a stored boolean. Agreeing to the policy stores true and runs the same routing
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CyreLor.COMMON
{
    public class WindowLoadingScreen : UI.Window
    {
        [SerializeField] private Slider loadingProgressSlider = null;

        [SerializeField] private TextMeshProUGUI percentText = null;

        [SerializeField] private UI.RateUsHelperMergeGames rateUsHelper = null;
        DataBool dataPrivacyPolicy;
        /// <summary>
        /// Id looked up among ReferenceType.Bools data each time ToNext runs; the dataPrivacyPolicy
        /// field is assigned only there.
        /// </summary>
        [SerializeField] string dataPrivacyBoolId = "bools.privacyPolicy";

        #region standard

        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);

            switch (message)
            {
                case Message.LoadingProgress:
                    {
                        if (loadingProgressSlider != null)
                        {
                            loadingProgressSlider.value = parameters.Get<float>(0);
                        }
                        if (percentText != null)
                        {
                            // Truncates rather than rounds: a slider value of 0.456 becomes 45.
                            percentText.text = ((int)(loadingProgressSlider.value * 100)).ToString();
                        }
                    }
                    break;
                case Message.ProfileLoaded:
                    {
                        ToNext();
                        break;
                    }
                case Message.PrivatePolicyAgreed:
                    {
                        this.dataPrivacyPolicy.Set(true);
                        ToNext();
                        break;
                    }
            }
        }



        #endregion standard

        private void ToNext()
        {
            // A missing record (null) counts as agreement and goes to Page.Base; only an existing
            // false value shows the policy page.
            this.dataPrivacyPolicy = ExtensionsBase.GetData<DataBool>(ReferenceType.Bools, dataPrivacyBoolId);
            if (dataPrivacyPolicy != null && !dataPrivacyPolicy.Value)
            {
                Event(Message.RequestPage, Page.PrivatePolicy);
            }
            else
            {
                Event(Message.RequestPage, Page.Base);
            }
        }
    }
}
