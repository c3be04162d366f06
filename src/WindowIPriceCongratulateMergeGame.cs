/*
 * Shows a bonus, received as show parameter 0, with a translated description and an icon. On exit
 * it either closes or asks the UI to switch to the calling page.
 */
namespace CyreLor
{
    using CyreLor.UI;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class WindowIPriceCongratulateMergeGame : Window
    {

        [SerializeField] private Button btnExit;

        [Space]
        [SerializeField] private TextMeshProUGUI txtUpgradeDescription;
        [SerializeField] private Image imgUpgradeIcon;

        [SerializeField, SoundMixerSelector(SoundMixer.UI)]
        private int soundOnExitClick = 12;

        /// <summary>
        /// Allow-list of calling pages that exit returns to; any page not listed is replaced by
        /// Main, which makes exit close the window.
        /// </summary>
        [SerializeField] Page[] canReturnToPages;

        Page fromPage = Page.Main;

        IPrice bonus;

        protected override void Awake()
        {
            base.Awake();

            if (btnExit != null)
                btnExit.onClick.AddListener(OnTweenReaction);
        }


        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);

            bonus = parameters.Get<IPrice>(0);
            fromPage = parameters.Get<Page>(1);

            bool isRestrictedPage = false;
            foreach (Page p in canReturnToPages)
            {
                if (fromPage == p)
                {
                    isRestrictedPage = true;
                    break;
                }
            }

            if (isRestrictedPage == false)
            {
                fromPage = Page.Main;
            }

            UpdateInfo();
        }

        private void OnTweenReaction()
        {
            btnExit.gameObject.transform.TweenScale(OnExitReaction, TweenMode.PingPong);

            // The sound plays as the tween starts, before OnExitReaction runs.
            ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundOnExitClick);
        }

        private void OnExitReaction()
        {
            if (fromPage == Page.Main)
                Close();
            else
                ((ISubscriber)ExtensionsBase.Instance(StaticType.UI)).Reaction(Message.SetPage, fromPage);
        }

        void UpdateInfo()
        {
            if (txtUpgradeDescription != null)
                txtUpgradeDescription.text = bonus.TextRight.IsNullOrEmpty() ? bonus.GetAmountString(Payer).Translate() : string.Format(bonus.TextRight.Translate(), bonus.GetAmountString(Payer));

            if (imgUpgradeIcon != null)
            {
                string iconName;
                // The cast requires bonus to be a ReferencePrice; Units take their icon from
                // GetIcon with fixed arguments, other types use the plain Icon.
                if (((ReferencePrice)bonus).ResourceType == ReferenceType.Units)
                { iconName = bonus.GetIcon("slot", "hr"); }
                else { iconName = bonus.Icon; }
                var sprite = ResourcesLoader.Load<Sprite>(iconName);
                // A failed load leaves the previous sprite in place.
                if (sprite != null)
                {
                    imgUpgradeIcon.sprite = sprite;
                }
            }
        }

    } // End Class
}
