using CyreLor.CROWD;
using System.Collections;
using TMPro;
using CyreLor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    /// <summary>
    /// Reward pop-up that closes itself after timeCount seconds and then requests pageOnClose; the
    /// OK button closes it early.
    /// </summary>
    public class WindowsCongratulationReward : Window
    {
        [SerializeField] private Button okButton;
        [SerializeField] private TextMeshProUGUI rewardCaptionText;
        [SerializeField] private Image rewardIcon;

        [Range(1, 59)]
        [SerializeField] int timeCount = 3;


        IPrice reward;

        int counter;
        Coroutine wait;

        /// <summary>
        /// Runs OnRewardOk, so the reward closes on the click that ran this.
        /// </summary>
        void OnTweenOkButton() { OnRewardOk(); }
        void OnRewardOk()
        {
            Close();
            UI.Reaction(Message.RequestPage, pageOnClose);
        }

        /// <summary>
        /// Ticks once per second; with timeCount 3 the window closes about three seconds after the
        /// countdown starts.
        /// </summary>
        IEnumerator Wait()
        {
            while (true)
            {
                yield return new WaitForSeconds(1f);

                counter -= 1;

                if (counter < 1)
                {
                    Close(); UI.Reaction(Message.RequestPage, pageOnClose);
                    break;
                }


            }
        }

        protected override void Awake()
        {
            base.Awake();

            if (okButton != null) { okButton.onClick.AddListener(OnTweenOkButton); }

        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            // Index 0 is the reward and index 1 the page to open on close; Page.None keeps the
            // current pageOnClose.
            reward = parameters.Get<IPrice>(0);

            var page = parameters.Get<Page>(1);
            if (page != Page.None) { pageOnClose = page; }

            UpdateData();
        }

        void UpdateData()
        {
            if (reward != null)
            {
                if (rewardIcon != null)
                {
                    var sprite = this.ResourcesLoader.Load<Sprite>(reward.Icon);
                    if (sprite != null) { rewardIcon.sprite = sprite; }
                }

                if (rewardCaptionText != null)
                {
                    // The caption names the reward by TextLeft; an empty one is reported and
                    // TextRight stands in.
                    if (reward.TextLeft.IsNullOrEmpty())
                    {
                        Debug.LogError("reward with id " + reward.Id + " has empty lefttext. It require to show congratulation captionn!");

                        rewardCaptionText.text = "caption_you_got".Translate() + " " + reward.TextRight.Translate();
                    }
                    else
                    {
                        rewardCaptionText.text = "caption_you_got".Translate() + " " + reward.TextLeft.Translate();
                    }
                }

                // Stopping the running countdown first keeps a second show from running two timers
                // at once.
                if (wait != null) { StopCoroutine(wait); wait = null; }
                counter = timeCount;
                wait = StartCoroutine(Wait());


            }
        }
    }
}
