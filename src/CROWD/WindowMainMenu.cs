/*
 * Drives the main menu window. Awake resolves four data records from the configured ids and
 * subscribes to their change callbacks. UpdateData refreshes the rank text, the bonus placer and
 * the free-ads button; it runs on Start, on every AfterShow and whenever the bonus or ad-removal
 * record changes. UpdateTimer handles the offer countdown and button; it runs on AfterShow, on
 * Start only while the object is active, and whenever the offer record changes. While time
 * remains, UpdateTimer reschedules itself once a second through a single tracked coroutine, and
 * OnDestroy detaches the handlers Awake attached.
 */
using CyreLor.UI;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowMainMenu : Window
    {
        /// <summary>
        /// Ids resolved in Awake against the data references; the strings here are only defaults
        /// and can be overridden in the inspector.
        /// </summary>
        [SerializeField]
        private string dataPeoplesMaxId = "longs.peoples.max";
        [SerializeField]
        private string dataPeoplesBonusId = "longs.peoples.bonus";
        [SerializeField]
        private string dataPurchaseRemoveAdsId = "zalrarel.citygangs.removeads";
        [SerializeField]
        private string dataPurchaseVIPId = "zalrarel.citygangs.offers.ironman";

        [SerializeField]
        private TextMeshProUGUI rankText;

        [SerializeField]
        private RectTransform getFreeADSButtonPlacer;

        [SerializeField]
        private RectTransform offerButtonPlacer;

        [SerializeField]
        private RectTransform peoplesBonusPlacer;

        [SerializeField]
        private Button editUserNicknameButton;

        [SerializeField]
        private TextMeshProUGUI offerTimeLeft;

        [SerializeField]
        private RateUsHelperCityGangs rateUsHelper;

        /// <summary>
        /// Filled in Awake from the ids above; a lookup can yield null, so subscribing and
        /// unsubscribing both check first.
        /// </summary>
        private DataLong dataPeoplesMax;

        private DataLong dataPeoplesBonus;

        private DataPurchase dataPurchaseADS;

        private DataPurchase dataPurchaseVIP;

        /// <summary>
        /// Handle of the pending one-second refresh, kept so a new schedule can stop the previous
        /// one and only one refresh chain runs at a time.
        /// </summary>
        private Coroutine timeUpdate;

        /// <summary>
        /// Shows the remaining offer time and decides whether the offer button is visible; nothing
        /// happens when no placer is assigned.
        /// </summary>
        private void UpdateTimer()
        {
            if (offerButtonPlacer != null)
            {
                double num = 0.0;
                if (dataPurchaseVIP != null)
                {
                    // Remaining sale time for this payer; only a positive value is treated as a
                    // running offer, anything else leaves num at or below zero and hides the
                    // button.
                    num = dataPurchaseVIP.SaleLeftTime(Payer);
                    if (num > 0.0)
                    {
                        offerTimeLeft.text = num.ToTime();
                        // Stops an earlier scheduled refresh first, so calls from Start, AfterShow
                        // and the change callback don't stack several once-a-second loops.
                        if (timeUpdate != null)
                        {
                            StopCoroutine(timeUpdate);
                        }
                        timeUpdate = StartCoroutine(OnTimeoutUpdate());
                    }
                }
                // Visible only if the record exists, time remains and the offer hasn't been
                // bought; e.g. 90 seconds left with Count 0 shows it, the same time with Count 1
                // hides it.
                bool active = dataPurchaseVIP != null && num > 0.0 && dataPurchaseVIP.Count < 1L;
                offerButtonPlacer.gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// Waits one second, then calls UpdateTimer, which schedules a new coroutine only if time
        /// is still left, so the countdown stops by itself when the offer ends.
        /// </summary>
        private System.Collections.IEnumerator OnTimeoutUpdate()
        {
            yield return new WaitForSeconds(1f);
            UpdateTimer();
            yield break;
        }

        private void OnTweenEditUsername()
        {
            // Plays a ping-pong scale tween on the button, passing OnEditUserNameClick as its
            // callback.
            editUserNicknameButton.transform.TweenScale(OnEditUserNameClick, TweenMode.PingPong, 1);
        }

        private void OnEditUserNameClick()
        {
            // Requests the edit-name page, with the base page as the second parameter.
            Event(Message.SetPage, new object[]
            {
                Page.EditUserName,
                Page.Base
            });
        }

        protected override void Awake()
        {
            base.Awake();
            dataPeoplesMax = ReferenceType.Longs.GetData<DataLong>(dataPeoplesMaxId);
            dataPeoplesBonus = ReferenceType.Longs.GetData<DataLong>(dataPeoplesBonusId);
            dataPurchaseADS = ReferenceType.Purchases.GetData<DataPurchase>(dataPurchaseRemoveAdsId);
            dataPurchaseVIP = ReferenceType.Purchases.GetData<DataPurchase>(dataPurchaseVIPId);

            if (editUserNicknameButton != null)
            {
                // The button calls OnEditUserNameClick directly, without the tween.
                editUserNicknameButton.onClick.AddListener(OnEditUserNameClick);
            }

            if (dataPeoplesBonus != null)
            {
                DataLong dataPeoplesBonus = this.dataPeoplesBonus;
                // Appends UpdateData to the record's change callback so the bonus placer follows
                // value changes; OnDestroy removes it again.
                dataPeoplesBonus.OnChangedItem = (Action)Delegate.Combine(dataPeoplesBonus.OnChangedItem, new Action(UpdateData));
            }

            if (dataPurchaseADS != null)
            {
                DataPurchase dataPurchaseADS = this.dataPurchaseADS;
                dataPurchaseADS.OnChangedItem = (Action)Delegate.Combine(dataPurchaseADS.OnChangedItem, new Action(UpdateData));
            }
            if (dataPurchaseVIP != null)
            {
                DataPurchase dataPurchaseADS = this.dataPurchaseVIP;
                // The offer record is tied to UpdateTimer rather than UpdateData, so a purchase or
                // time change re-evaluates the countdown and button.
                dataPurchaseADS.OnChangedItem = (Action)Delegate.Combine(dataPurchaseADS.OnChangedItem, new Action(UpdateTimer));
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (dataPeoplesBonus != null)
            {
                DataLong dataPeoplesBonus = this.dataPeoplesBonus;
                // Delegate.Remove matches by target and method, so this new Action removes the one
                // added in Awake.
                dataPeoplesBonus.OnChangedItem = (Action)Delegate.Remove(dataPeoplesBonus.OnChangedItem, new Action(UpdateData));
                // Cleared so any later UpdateData call skips the bonus check.
                this.dataPeoplesBonus = null;
            }

            if (dataPurchaseADS != null)
            {
                DataPurchase dataPurchaseADS = this.dataPurchaseADS;
                dataPurchaseADS.OnChangedItem = (Action)Delegate.Remove(dataPurchaseADS.OnChangedItem, new Action(UpdateData));
            }
            if (dataPurchaseVIP != null)
            {
                DataPurchase dataPurchaseADS = this.dataPurchaseVIP;
                dataPurchaseADS.OnChangedItem = (Action)Delegate.Remove(dataPurchaseADS.OnChangedItem, new Action(UpdateTimer));
            }
        }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            // Both refreshes run on every show, since values may have changed while the window was
            // hidden.
            UpdateData();
            UpdateTimer();
        }


        protected override void Start()
        {
            base.Start();
            UpdateData();
            // UpdateTimer may start a coroutine, which Unity refuses on an inactive object, so it
            // runs here only while active; AfterShow covers a later show.
            if (gameObject.activeSelf)
            {
                UpdateTimer();
            }
        }

        /// <summary>
        /// Writes the highest people count as rank text, shows the bonus placer only while the
        /// bonus value is zero, and shows the free-ads button only when neither the ad-removal
        /// purchase nor the offer has a Count of 1 or more.
        /// </summary>
        private void UpdateData()
        {
            if (dataPeoplesMax != null)
            {
                rankText.text = dataPeoplesMax.Value.ToString();
            }
            if (peoplesBonusPlacer != null && dataPeoplesBonus != null)
            {
                peoplesBonusPlacer.gameObject.SetActive(dataPeoplesBonus.Value == 0L);
            }
            if (getFreeADSButtonPlacer != null)
            {
                getFreeADSButtonPlacer.gameObject.SetActive(dataPurchaseADS != null && dataPurchaseADS.Count < 1L && dataPurchaseVIP.Count < 1L);
            }

            // Hands the current payer to the rate-us helper on every refresh.
            rateUsHelper.Init(Payer);
        }
    }
}
