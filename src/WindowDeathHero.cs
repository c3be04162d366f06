/*
 * Runs the end-of-battle screen, with leaderboard, replay, roulette and gift-chest buttons, plus
 * an ad offered after the window hides. Awake wires each button to a click handler that calls
 * TweenScale on the button with a second handler, which performs the action, and looks up the
 * stored counters by id. UpdateData resolves the roulette and gold data on first use and
 * subscribes itself to their changes. It switches the panel between roulette-ready and
 * gold-missing states, and between gift-ready and a countdown. UpdateTimer and a one-second
 * coroutine call each other to keep that countdown current.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CyreLor.UI;

namespace CyreLor
{
    public class WindowDeathHero : Window
    {
        [SerializeField]
        private Button shareButton;
        [SerializeField]
        private Button playButton;
        [SerializeField]
        private Button facebookButton;
        [SerializeField]
        private Button getGiftButton;
        [SerializeField]
        private Button rollFortuneButton;

        [SerializeField]
        private RectTransform getBonusCaptionPlace;
        [SerializeField]
        private RectTransform getBonusButtonPlace;

        [SerializeField]
        private TextMeshProUGUI timeAmountText;
        [SerializeField]
        private TextMeshProUGUI prizeAmountText;

        [SerializeField]
        private RectTransform prizeInCaptionPlace;
        [SerializeField]
        private RectTransform winPrizeCaptionPlace;
        [SerializeField]
        private RectTransform rouleteButtonPlace;
        [SerializeField]
        private RectTransform amountContainerPlace;
        [SerializeField]
        private TextMeshProUGUI shareAmountText;

        /// <summary>
        /// Gift chest timer. Left is the remaining wait; at zero or below, the gift can be claimed.
        /// </summary>
        [SerializeField]
        private RequirementTimeResource requirementChest;
        [SerializeField]
        private ReferencePriceAds priceADS;
        
        /// <summary>
        /// Found lazily in UpdateData rather than in Awake, so their subscriptions are made on the
        /// first show.
        /// </summary>
        private DataResource dataGold;
        private DataRoulette dataRoulete;

        private DataLong dataLongADSShowCounter;
        private DataLong dataLongEndGameCount;
        private DataLong dataScore;
        private DataLong dataRentShowCount;
        private DataBool dataGameContinued;

        [SerializeField]
        private string resourceGoldId = "resources.gold";
        [SerializeField]
        private string dataRouleteId = "roulettes.main";
        [SerializeField]
        private string dataChestBonusId = "purchase.chest";
        [SerializeField]
        private string dataLongRentShowCountId = "longs.rent_on_end_battle";
        [SerializeField]
        private string dataLongADSShowConterId = "longs.adsonendbattle";
        [SerializeField]
        private string dataLongEndGameCountId = "longs.endbattlecount";
        [SerializeField]
        private string boolGameContinuedID = "bools.game_continued";
        [SerializeField]
        private string longScoreId = "longs.score";

        protected override void AfterHide(object[] parameters)
        {
            base.AfterHide(parameters);
            // The ad check runs only after the window has finished hiding.
            ShowADS();
        }

        private void ShowADS()
        {
            dataLongEndGameCount.Increment();
            // The end-of-game counter is raised before the test. With an interval value of 3 and a
            // counter that rises by one each time, the ad is paid on the 3rd, 6th and 9th ends of
            // battle. The stored interval must be non-zero.
            if (dataLongEndGameCount.Value % dataLongADSShowCounter.Value == 0)
            {
                priceADS.Pay(Payer);
            }
        }

        private void OnTweenRollFortuneButton()
        {
            // The roulette page opens only if the price can be paid at this moment; otherwise the
            // click does nothing.
            if (dataRoulete.Reference.Price.Check(Payer))
            {
                UI.Reaction(Message.SetPage, Page.Roulette, Page.Result);
            }
        }

        private void OnRollFortuneClick()
        {
            rollFortuneButton.transform.TweenScale(OnTweenRollFortuneButton);
        }

        private void OnTweenShareButton()
        {
            Event(Message.RequestLeaderboard);
        }

        private void OnShareClick()
        {
            shareButton.transform.TweenScale(OnTweenShareButton);
        }

        private void OnTweenGetGiftButton()
        {
            // The window closes before the chest requirement is updated and the chest page is
            // requested along with Result.
            if (requirementChest != null && requirementChest.Left <= 0)
            {
                Close();
                requirementChest.Update(Payer);
                UI.Reaction(Message.RequestPage, Page.ChestOpen, Page.Result);
            }
        }

        private void OnGetGiftClick()
        {
            getGiftButton.transform.TweenScale(OnTweenGetGiftButton);
        }

        protected override void Awake()
        {
            base.Awake();
            if (getGiftButton != null)
            {
                getGiftButton.onClick.AddListener(OnGetGiftClick);
            }
            if (shareButton != null)
            {
                shareButton.onClick.AddListener(OnShareClick);
            }
            if (rollFortuneButton != null)
            {
                rollFortuneButton.onClick.AddListener(OnRollFortuneClick);
            }
            if (playButton != null)
            {
                playButton.onClick.AddListener(OnPlayClick);
            }

            // Each lookup runs once. ShowADS reads both counters without a null check, so their
            // ids must resolve.
            if (dataLongADSShowCounter == null)
            {
                dataLongADSShowCounter = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, dataLongADSShowConterId);
            }
            
            if (dataLongEndGameCount == null)
            {
                dataLongEndGameCount = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, dataLongEndGameCountId);
            }

            if (dataScore == null)
            {
                dataScore = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, longScoreId);
            }
            
            if (dataGameContinued == null)
            {
                dataGameContinued = ExtensionsBase.GetData<DataBool>(ReferenceType.Bools, boolGameContinuedID);
            }
        }

        private void OnPlayClick()
        {
            playButton.transform.TweenScale(OnTweenPlayClick);
        }

        private void OnTweenPlayClick()
        {
            UI.Event(Message.ToHangar);
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Only the two handlers added in UpdateData need removing; the Awake lookups subscribe
            // nothing.
            if (dataRoulete != null)
            {
                dataRoulete.OnChangedItem -= UpdateData;
            }

            if (dataGold != null)
            {
                dataGold.OnChangedItem -= UpdateData;
            }
        }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            UpdateData();
        }

        /// <summary>
        /// Shows the remaining chest time and schedules itself again in one second through
        /// OnTimeoutUpdate. Once time is up, it hands over to UpdateData, which swaps the countdown
        /// for the gift button.
        /// </summary>
        private void UpdateTimer()
        {
            if (requirementChest != null)
            {
                var time = requirementChest.Left;
                if (time > 0)
                {
                    timeAmountText.text = time.ToTime();
                    // Stopping the pending tick keeps repeated UpdateData calls, such as those
                    // from data change events, from leaving several loops running.
                    if (timeUpdate != null)
                    {
                        StopCoroutine(timeUpdate);

                    }
                    // Coroutines cannot start on an inactive object, so no new tick is scheduled
                    // while the window is hidden.
                    if (gameObject.activeSelf)
                    {
                        timeUpdate = StartCoroutine(OnTimeoutUpdate());
                        
                    }
                }
                else
                {
                    UpdateData();
                }
            }
        }

        /// <summary>
        /// Handle of the pending one-second tick, kept so the next loop can replace it.
        /// </summary>
        private Coroutine timeUpdate;
        private IEnumerator OnTimeoutUpdate()
        {
            yield return new WaitForSeconds(1);
            UpdateTimer();
        }

        private void UpdateData()
        {
            // Subscribing UpdateData means any change to roulette data or gold re-evaluates the
            // panel, shown or not, until OnDestroy.
            if (dataRoulete == null)
            {
                dataRoulete = ExtensionsBase.GetData<DataRoulette>(ReferenceType.Roulettes, dataRouleteId);
                if (dataRoulete != null)
                {
                    dataRoulete.OnChangedItem += UpdateData;
                }
            }

            if (dataGold == null)
            {
                dataGold = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, resourceGoldId);
                if (dataGold != null)
                {
                    dataGold.OnChangedItem += UpdateData;
                }
            }

            // Of each caption and button pair, one side is shown, depending on whether the
            // roulette price can be paid now.
            if (dataRoulete.Reference.Price.Check(Payer))
            {
                prizeInCaptionPlace.gameObject.SetActive(false);
                winPrizeCaptionPlace.gameObject.SetActive(true);
                rouleteButtonPlace.gameObject.SetActive(true);
                amountContainerPlace.gameObject.SetActive(false);
            }
            else
            {
                if (prizeAmountText != null)
                {
                    // Shows the gold still missing. For example, a price of 500 with 320 gold on
                    // hand reads 180.
                    prizeAmountText.text = (dataRoulete.Reference.Price.GetAmount(Payer) - dataGold.Value).ToString();
                }
                prizeInCaptionPlace.gameObject.SetActive(true);
                winPrizeCaptionPlace.gameObject.SetActive(false);
                rouleteButtonPlace.gameObject.SetActive(false);
                amountContainerPlace.gameObject.SetActive(true);
            }

            if (requirementChest != null)
            {
                if (requirementChest.Left <= 0)
                {
                    getBonusButtonPlace.gameObject.SetActive(true);
                    getBonusCaptionPlace.gameObject.SetActive(false);
                }
                else
                {
                    getBonusButtonPlace.gameObject.SetActive(false);
                    if (timeAmountText != null)
                    {
                        timeAmountText.text = requirementChest.Left.ToTime();
                    }
                    getBonusCaptionPlace.gameObject.SetActive(true);

                    // Starts or restarts the one-second loop that keeps the countdown label
                    // current.
                    UpdateTimer();
                }
            }
        }

    }
}
