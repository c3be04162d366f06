/*
 * Reports the outcome for the own unit against the unit passed as its killer. AfterShow takes the
 * own unit from parameter 0 and the killer from parameter 1, then fills the position, the killer's
 * nick and colour, and the reward amount. The OK button tweens, then closes. Close sends ToHangar
 * to the UI, grants the own unit's reward, calls Final(false) on it and closes the window, so
 * AfterShow must have run before it.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowOwnKilled : Window
    {
        [SerializeField]
        private TextMeshProUGUI topPositionText;
        [SerializeField]
        private TextMeshProUGUI killerNickNameText;
        [SerializeField]
        private TextMeshProUGUI rewardAmountText;
        [SerializeField]
        private Image rewardIcon;
        [SerializeField]
        private Image coloredImage;

        [SerializeField]
        private Button okButton;

        /// <summary>
        /// Both are set in AfterShow and read without checks by UpdateData and Close.
        /// </summary>
        private PlayerCrowd killerDataMember;

        private PlayerCrowd ownDataUnit;

        protected override void Awake()
        {
            base.Awake();
            okButton.onClick.AddListener(OnOkClick);
        }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            ownDataUnit = parameters.Get<PlayerCrowd>(0);
            killerDataMember = parameters.Get<PlayerCrowd>(1);

            UpdateData();
        }

        private void OnOkClick()
        {
            okButton.transform.TweenScale(OnGet, TweenMode.PingPong, 1);
        }

        private void OnGet()
        {
            Close(-1f);
        }

        public override void Close(float timeout = -1f)
        {
            ((ISubscriber)UI).Reaction(Message.ToHangar, new object[0]);
            // Grants the reward with false and no callback, the same form WindowResult uses for
            // the plain reward.
            ownDataUnit.Reward.Get(Payer, false, null);
            ownDataUnit.Final(false);
            base.Close(timeout);
        }

        private void UpdateData()
        {
            if (topPositionText != null)
            {
                topPositionText.text = ownDataUnit.Position.ToString();
            }
            if (killerNickNameText != null)
            {
                killerNickNameText.text = killerDataMember.Nick;
                killerNickNameText.color = killerDataMember.Color;
            }
            if (coloredImage != null)
            {
                coloredImage.color = killerDataMember.Color;
            }
            if (rewardAmountText != null)
            {
                // Amount text is the reward formatted for the current payer.
                rewardAmountText.text = ownDataUnit.Reward.GetAmountString(Payer);
            }
        }
    }
}
