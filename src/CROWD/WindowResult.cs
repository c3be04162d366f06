/*
 * Shows the end-of-round standings and lets the player take the reward once or try the doubled
 * path. AfterShow receives the ordered player list in parameter 0, and UpdateTop rebuilds one
 * rating row per player. UpdateTop also picks out the player whose controller IsMine and plays the
 * win or lose sound by position. Both buttons tween first. The double path calls Reward.Get with
 * true and a completion callback, and closes only on success. Close grants the plain reward when a
 * player was found, then sends ToHangar with the rewarded flag.
 */
using CyreLor.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowResult : Window
    {
        /// <summary>
        /// Sound ids for the outcome, chosen in the inspector; -1 is the default.
        /// </summary>
        [SerializeField]
        [SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)]
        private int winSound = -1;
        [SerializeField]
        [SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)]
        private int loseSound = -1;

        [SerializeField]
        private RectTransform playersTopPlacer;

        [SerializeField]
        private Button buttonDoubleReward;
        [SerializeField]
        private Button buttonSingleReward;
        [SerializeField]
        private TextMeshProUGUI rewardAmountText;
        [SerializeField]
        private Image rewardIcon;
        [SerializeField]
        private TextMeshProUGUI getRewardText;
        
        [SerializeField]
        private string dataWinDailyId = "longs.wins.daily";

        private DataLong dataWinsDaily;

        [Space]
        [SerializeField]
        private string dataPurchaseOfferId = "zalrarel.citygangs.offers.ironman";

        [SerializeField]
        private ReferencePriceAds priceShopCloseAds;

        /// <summary>
        /// Player list from the last show, in display order; index i gets rank i + 1.
        /// </summary>
        private List<PlayerCrowd> players;

        private List<ItemTopRating> members;

        private PlayerCrowd ourPlayer;
        
        private DataLong dataWins;
        private DataLong dataWinsContinuous;

        /// <summary>
        /// Set once the double-reward callback has run, whatever its result, and passed on with
        /// ToHangar.
        /// </summary>
        private bool rewarded;

        protected override void Awake()
        {
            base.Awake();
            buttonSingleReward.onClick.AddListener(OnTweenSingleReward);
            buttonDoubleReward.onClick.AddListener(OnTweenDoubleReward);
           
             if (getRewardText)
            {
                getRewardText.text = "c_get_extra_reward_caption".Translate();
            }
        }

        /// <summary>
        /// Drops all messages while the window is on screen; base handling runs only while it is
        /// hidden.
        /// </summary>
        public override void Reaction(Message message, object[] parameters)
        {
            if(onScreen)
            {
                return;
            }
            base.Reaction(message, parameters);
        }

        private void OnTweenSingleReward()
        {
            buttonSingleReward.transform.TweenScale(OnSimpleAcceptResult, TweenMode.PingPong, 1);
        }

        private void OnTweenDoubleReward()
        {
            buttonDoubleReward.transform.TweenScale(OnDoubleRewardClick, TweenMode.PingPong, 1);
        }

        /// <summary>
        /// Called by the reward with its outcome, or directly with false when the request didn't
        /// start; success closes the window, failure shows the no-video warning.
        /// </summary>
        private void OnCompleteReward(bool result)
        {
            rewarded = true;
            if (result)
            {
                Close(-1f);
            }
            else
            {
                ShowMessageUnabailable();
            }
        }

        private void ShowMessageUnabailable()
        {
            Event(Message.ShowWarning, new object[]
            {
                "warning_text_no_video".Translate(),
                2
            });
        }

        public override void Close(float timeout = -1f)
        {
            if(ourPlayer != null)
            {
                ourPlayer.Reward.Get(Payer, false, null);
            }
            ((ISubscriber)UI).Reaction(Message.ToHangar, new object[] { rewarded });
            base.Close(timeout);
        }

        private void OnDoubleRewardClick()
        {
            // A false return means the request wasn't started, so it takes the same failure path
            // as a failed completion.
            if(!ourPlayer.Reward.Get(Payer, true, new System.Action<bool>(OnCompleteReward)))
            {
                OnCompleteReward(false);
            }              
        }

        public void OnSimpleAcceptResult()
        {
            Close(-1f);
        }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            players = parameters.Get<List<PlayerCrowd>>(0);
            UpdateTop();
        }

        private void UpdateTop()
        {
            // Rows from an earlier show are destroyed before new ones are built, so showing again
            // doesn't duplicate the list.
            if (members == null)
            {
                members = new List<ItemTopRating>();
            }
            else
            {
                foreach(var m in members)
                {
                    m.DestroySelf();
                }
                members.Clear();
            }
            if (players != null)
            {
                for(int i = 0; i < players.Count; ++i)
                {
                    // If several players report IsMine, the last one in the list is kept.
                    if(players[i].Controller.IsMine)
                    {
                        ourPlayer = players[i];
                    }
                    var member = UIItemType.ItemTopRating.Create<ItemTopRating>(playersTopPlacer, players[i], i + 1);
                    members.Add(member);
                }

                if(ourPlayer != null)
                {
                    // Positions 1 to 3 count as a win: position 3 plays the win sound and adds 1
                    // to daily wins, while position 4 plays the lose sound.
                    if(ourPlayer.Position <= 3)
                    {
                        StaticType.Sounds.Instance<ISounds>().Play(winSound);
                        // The daily-wins record is looked up on the first win and reused on later
                        // shows.
                        if(dataWinsDaily == null)
                        {
                            dataWinsDaily = ReferenceType.Longs.GetData<DataLong>(dataWinDailyId);
                        }
                        dataWinsDaily.Increment(1);
                    }
                    else
                    {
                        StaticType.Sounds.Instance<ISounds>().Play(loseSound);
                    }
                }
            }
        }
    }
}
