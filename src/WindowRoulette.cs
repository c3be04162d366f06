/*
 * Roulette window with a spin paid by ad and a spin paid with gems. Reward views are placed into
 * rewardPlaces once, in the order of the reference reward list, and a dictionary maps each reward
 * to its place. A spin rotates rewardsRoot, draws one reward, keeps rotating until that reward's
 * place nears a z angle of zero, then snaps into place, pays the reward and requests the
 * congratulation page. While a spin runs, buy clicks and Show calls are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowRoulette : UI.Window
    {
        [SerializeField] private Button buttonExit;
        [SerializeField] private Button adsButton;
        [SerializeField] private RectTransform priceAdsPlacement;
        [SerializeField] private Button priceButton;
        [SerializeField] private RectTransform pricePlacement;
        [SerializeField] private RectTransform[] rewardPlaces;
        [SerializeField] private RectTransform rewardsRoot;
        [SerializeField] private TextMeshProUGUI textTimer;
        [SerializeField] private TextMeshProUGUI textCount;
        [SerializeField] private string rouletteId = "roulettes.main";
        /// <summary>
        /// Speed in degrees per second that the wheel reaches after accelerating; acceleration is
        /// added to the speed each second, so the defaults of 10 and 30 give about a three-second
        /// ramp.
        /// </summary>
        [SerializeField] private float rotationSpeed = 30f;
        [SerializeField] private float acceleration = 10f;

        private Dictionary<IPrice, RectTransform> rewards;
        private UI.ItemPriceViewMergeGames priceADS;
        private UI.ItemPriceViewMergeGames priceGem;

        private DataRoulette dataRoulette = null;

        private Coroutine spin = null;

        protected override void Awake()
        {
            base.Awake();

            adsButton.onClick.AddListener(OnAdsButtonClick);
            priceButton.onClick.AddListener(OnPriceButtonClick);
        }

        protected override void Start()
        {
            base.Start();

            dataRoulette = this.GetData<DataRoulette>(ReferenceType.Roulettes, rouletteId);
            // Data changes refresh the timer view, and a once-per-second Timer loop started on
            // each show does the same.
            dataRoulette.OnChangedItem += UpdateTimer;
        }

        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            UpdateInfo();
            StartCoroutine(Timer());
        }

        private void GetRandomUnits()
        {
        }

        private IEnumerator Timer()
        {
            while (true)
            {
                yield return new WaitForSeconds(1f);
                UpdateTimer();
            }
        }

        private void UpdateTimer()
        {
            // The label pairs count with MaxADS, e.g. 2 and 3 read "2/3"; the timer text appears
            // only at zero, and the ad button is enabled from one.
            var count = dataRoulette.GetCount(Payer);
            textTimer.gameObject.SetActive(count == 0);
            textTimer.text = dataRoulette.Reference.Requirement.Text(Payer);
            textCount.text = $"{count}/{dataRoulette.Reference.MaxADS}";
            adsButton.interactable = (count >= 1);
            // priceADS must already exist here; UpdateInfo creates it before its own call to this
            // method.
            priceADS.UpdateFonts();
        }

        private void UpdateInfo()
        {
            if (priceADS != null)
            {
                priceADS.DestroySelf();
            }
            priceADS = ExtensionMethods.Create<UI.ItemPriceViewMergeGames>(UIItemType.ItemPriceViewEarningPink, priceAdsPlacement, dataRoulette.Reference.AdsPrice, adsButton);

            if (priceGem != null)
            {
                priceGem.DestroySelf();
            }
            priceGem = ExtensionMethods.Create<UI.ItemPriceViewMergeGames>(UIItemType.ItemPriceViewEarningGreen, pricePlacement, dataRoulette.Reference.Price, priceButton);

            UpdateTimer();
            // Reward views are built only on the first show; rewardPlaces needs at least as many
            // entries as the reference has rewards.
            if (rewards == null)
            {
                rewards = new Dictionary<IPrice, RectTransform>();
                int indx = 0;
                Debug.LogErrorFormat("Roulette rewards: {0}", dataRoulette.Reference.Rewards.Rewards);
                foreach (var reward in dataRoulette.Reference.Rewards.Rewards)
                {
                    var place = rewardPlaces[indx];
                    ExtensionMethods.Create(UIItemType.ItemSpin, rewardPlaces[indx], reward);
                    rewards[reward] = place;
                    indx++;
                }
            }
        }

        private void OnAdsButtonClick()
        {
            adsButton.transform.TweenScale(AfterTweenADS);
        }
        private void OnPriceButtonClick()
        {
            priceButton.transform.TweenScale(AfterTweenPrice);
        }
        
        private void AfterTweenADS()
        {
            // Clicks during a running spin are ignored, so a second purchase cannot start an
            // overlapping spin.
            if (spin != null)
            { return; }

            // The ad purchase reports back through AfterADS, which starts the spin only on a true
            // result.
            if (dataRoulette.Buy(Payer, true, AfterADS) == false)
            {
                Debug.LogErrorFormat("Can't ads bonus: {0}", dataRoulette.Reference.AdsPrice.PlacementId);
                Event(Message.ShowWarning, "c_ads_no_video".Translate(), 2);
                return;
            }
        }

        private void AfterADS(bool result)
        {
            if (result)
            {
                spin = StartCoroutine(Spin());
            }
        }

        private void AfterTweenPrice()
        {
            if (spin != null)
            { return; }

            // The gem purchase has no callback, so its return value decides at once between the
            // gem shop and a spin.
            if (dataRoulette.Buy(Payer, false, null) == false)
            {
                Debug.LogErrorFormat("Can't buy bonus: {0}", dataRoulette.Id);
                ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.GemShop);
                return;
            }

            spin = StartCoroutine(Spin());
        }

        public override void Show(bool show, params object[] parameters)
        {
            // Blocking Show while spin is set keeps the window from hiding or reshowing mid-spin.
            if (spin == null)
            {
                base.Show(show, parameters);
            }
        }

        private IEnumerator Spin()
        {
            // After the ramp, the wheel turns at full speed for a random 2 to 3 seconds.
            var time = Random.Range(2f, 3f);
            var prevZ = rewardsRoot.eulerAngles;
            var rotationSpeed = 0f;
            // Ramp phase: each frame the speed grows by acceleration times frame time, and the
            // angle advances by the current speed.
            while (rotationSpeed < this.rotationSpeed)
            {
                yield return null;
                rotationSpeed += Time.deltaTime * acceleration;
                prevZ.z += rotationSpeed * Time.deltaTime;
                rewardsRoot.eulerAngles = prevZ;
            }

            while (time > 0f)
            {
                yield return null;
                time -= Time.deltaTime;
                prevZ.z += rotationSpeed * Time.deltaTime;
                rewardsRoot.eulerAngles = prevZ;
            }
            // The reward is drawn only after the timed phase, and it must be a key of rewards,
            // that is, one of the same instances the wheel was built from.
            var reward = dataRoulette.Reference.Rewards.GetOne();
            var target = rewards[reward];
            // Keeps turning until the chosen place's world z angle is at most 10 degrees.
            while (Mathf.Abs(target.eulerAngles.z) > 10f)
            {
                yield return null;
                prevZ.z += rotationSpeed * Time.deltaTime;
                rewardsRoot.eulerAngles = prevZ;
            }
            // Snaps the root to the negated local angle of the place, so the place ends at a world
            // angle of zero.
            rewardsRoot.eulerAngles = -target.localEulerAngles;
            reward.Pay(Payer, null);
            // spin is cleared before the congratulation page is requested; that request passes the
            // roulette page and the drawn reward.
            spin = null;
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.CongratulationRoulette, Page.Roulette, reward);
        }
    }
}
