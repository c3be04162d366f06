using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CyreLor.UI;

namespace CyreLor.CROWD
{
    /// <summary>
    /// Roulette window: fills each sector with a random hero the player has not bought, blinks the
    /// sectors while idle, and spins to a reward drawn by the roulette data.
    /// </summary>
    public class WindowFortuneHero : Window
    {
        [SerializeField]
        private string rouletteId = "roulettes.main";
        [SerializeField]
        private string resourceGoldId = "resources.gold";

        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private Button startFortune;
        [SerializeField]
        private TextMeshProUGUI rollCostText;
        [SerializeField]
        private Toggle[] sectorToggles;
        [SerializeField]
        private Image[] sectorIcons;
        [SerializeField]
        private RectTransform rollInInfoPlace;
        [SerializeField]
        private TextMeshProUGUI rollInAmountText;
        [SerializeField]
        private Coroutine spin;
        private Coroutine wait;
        [SerializeField]
        private float maxRotationSpeed = 20;
        [SerializeField]
        private float acceleration = 1;
        /// <summary>
        /// Maps each roulette reward to its sector index; Spin looks up the drawn reward here to
        /// know where to stop.
        /// </summary>
        Dictionary<IPrice, int> rewards;
        DataRoulette dataRoulette;
        DataResource dataGold;
        DataUnitsHero allUnits;
        int curentSector;

        void TweenCloseButton()
        {
            closeButton.transform.TweenScale(OnCloseClick);
        }

        void OnCloseClick()
        {
            UI.Reaction(Message.RequestPage, pageOnClose);
        }

        void OnTweenStartRotationButton()
        {
            startFortune.transform.TweenScale(OnStartRotation);
        }

        void OnStartRotation()
        {
            // Ignores taps while a spin is running, so the price is never paid twice for one roll.
            if (this.spin == null)
            {
                startFortune.interactable = false;
                closeButton.interactable = false;
                this.spin = StartCoroutine(Spin());
            }
        }

        protected override void Start()
        {
            base.Start();

            if (dataRoulette == null)
            {
                this.dataRoulette = ExtensionsBase.GetData<DataRoulette>(ReferenceType.Roulettes, this.rouletteId);
            }

            if (dataGold == null)
            {
                this.dataGold = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, this.resourceGoldId);
            }
        }

        /// <summary>
        /// Before Start has run these fields are still null, so the first enable subscribes
        /// nothing; OnDisable and OnDestroy unsubscribe with the same null checks.
        /// </summary>
        void OnEnable()
        {
            if (dataRoulette != null)
            {
                this.dataRoulette.OnChangedItem += UpdateInfo;
            }

            if (dataGold != null)
            {
                this.dataGold.OnChangedItem += UpdateInfo;
            }
        }

        void OnDisable()
        {
            if (dataRoulette != null)
            {
                this.dataRoulette.OnChangedItem -= UpdateInfo;
            }

            if (dataGold != null)
            {
                this.dataGold.OnChangedItem -= UpdateInfo;
            }
        }

        void UpdateTimer()
        { }

        protected override void Awake()
        {
            base.Awake();

            startFortune.onClick.AddListener(OnTweenStartRotationButton);
            closeButton.onClick.AddListener(TweenCloseButton);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (dataRoulette != null)
            {
                this.dataRoulette.OnChangedItem -= UpdateInfo;
            }

            if (dataGold != null)
            {
                this.dataGold.OnChangedItem -= UpdateInfo;
            }
        }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);

            // Index 1 of the show parameters is the page to return to; Page.none keeps the
            // previous value.
            Page onClosePage = parameters.Get<Page>(1);
            if (onClosePage != Page.none)
            {
                this.pageOnClose = onClosePage;
            }

            if (allUnits == null)
            {
                this.allUnits = ExtensionsBase.GetDatas<DataUnitsHero>(ReferenceType.Units);
            }


            startFortune.interactable = true;
            FillRoulettePage();
            UpdateInfo();
        }

        [ContextMenu("FillRoulette")]
        void FillRoulettePage()
        {
            List<IReference> items = ExtensionsBase.GetData<DataRoulette>(ReferenceType.Roulettes, "roulettes.main").Reference.Rewards.Items;

            int items_count = Mathf.Min(items.Count, allUnits.UnboughtCount);

            List<DataUnitHero> chosen_units = new List<DataUnitHero>();

            DataUnitHero hero = null;
            // Picks one distinct unbought hero per reward slot, or every unbought hero when there
            // are fewer of them than slots.
            while (chosen_units.Count < items_count)
            {
                hero = allUnits.Random;
                if (hero.Bought || chosen_units.Contains(hero))
                {
                    continue;
                }
                else
                {
                    chosen_units.Add(hero);
                }
            }

            for (int i = 0; i < chosen_units.Count; i++)
            {
                ((ReferencePrice)items[i]).ResourceId = chosen_units[i].ReferenceId;
            }
        }

        /// <summary>
        /// Rebuilds the reward-to-sector map, resets icons, and shows either the roll button with
        /// its cost or how much gold is still missing.
        /// </summary>
        void UpdateInfo()
        {
            UpdateTimer();

            if (rewards == null)
            {
                this.rewards = new Dictionary<IPrice, int>();
                Debug.LogErrorFormat("Roulette rewards: {0}", dataRoulette.Reference.Rewards.Rewards);
            }

            int n = 0;
            foreach (IPrice reward in dataRoulette.Reference.Rewards.Rewards)
            {
                // Rewards are indexed in enumeration order, so sectorIcons and sectorToggles need
                // at least as many entries as there are rewards.
                rewards[reward] = n;
                var sprite = ResourcesLoader.Load<Sprite>(reward.Icon);
                if (sprite != null)
                {
                    sectorIcons[n].sprite = sprite;
                }
                sectorToggles[n].interactable = false;
                n++;
            }
            RestartWaiter();

            if (dataRoulette.Reference.Price.Check(Payer))
            {
                if (rollCostText != null)
                {
                    rollCostText.text = dataRoulette.Reference.Price.GetAmount(Payer).ToString();
                }
                startFortune.gameObject.SetActive(true);
                rollInInfoPlace.gameObject.SetActive(false);
            }
            else
            {
                startFortune.gameObject.SetActive(false);

                if (rollInAmountText != null)
                {
                    // Shortfall shown to the player: a cost of 100 with 40 gold shows 60.
                    rollInAmountText.text = (dataRoulette.Reference.Price.GetAmount(Payer) - this.dataGold.Value).ToString();
                }

                rollInInfoPlace.gameObject.SetActive(true);
            }
        }

        IEnumerator SpinWait()
        {
            yield return new WaitForSeconds(1);
            if (this.gameObject.activeSelf)
            { 
                RestartWaiter();
            }
        }

        /// <summary>
        /// Idle animation: every second flips all toggles so even and odd sectors alternate; it
        /// does nothing while a spin runs.
        /// </summary>
        void RestartWaiter()
        {
            if (this.wait != null)
            {
                StopCoroutine(this.wait);
                this.wait = null;
            }

            if (this.spin == null)
            {
                bool is_sector_one_on =  sectorToggles[0].isOn;

                int n = 0;
                foreach (Toggle toggle in sectorToggles)
                {
                    if (n % 2 == 0)
                    {
                        toggle.isOn = !is_sector_one_on;
                    }
                    else
                    {
                        toggle.isOn = is_sector_one_on;
                    }

                    n++;
                }

                // StartCoroutine fails on an inactive object, so the blink loop is only
                // rescheduled while the window is active.
                if (this.gameObject.activeSelf)
                {
                    this.wait = StartCoroutine(SpinWait());
                }
            }
        }

        void SelectNextSector()
        {
            // Advances one sector and wraps to 0 after the last.
            sectorToggles[curentSector].isOn = false;

            curentSector++;
            if (curentSector >= sectorToggles.Length)
                curentSector = 0;

            sectorToggles[curentSector].isOn = true;
        }

        /// <summary>
        /// Spin in three phases: speed up from 4 steps per second to maxRotationSpeed, run at full
        /// speed for at least 3 seconds, then slow down until it lands on the drawn reward.
        /// </summary>
        IEnumerator Spin()
        {
            var reward = dataRoulette.Reference.Rewards.GetOne();

            float rotationSpeed = 4f;

            float deltaForStep = 0;

            while (rotationSpeed < maxRotationSpeed)
            {
                yield return null;

                // A step happens once the gathered time reaches 1/speed, so speed counts sector
                // steps per second.
                if (deltaForStep < 1f / rotationSpeed)
                {
                    deltaForStep += Time.deltaTime;
                }
                else
                {
                    SelectNextSector();

                    deltaForStep = 0;

                    rotationSpeed += acceleration * 2;
                }
            }

            float timerConstRotation = 0;

            // Sector just before the reward, wrapping: with 8 sectors and the reward at 0 it is 7.
            // The constant phase stops here so the slowing phase starts one step short.
            int reducePosition = (sectorToggles.Length + rewards[reward] - 1) % sectorToggles.Length;

            while (timerConstRotation < 3 || curentSector != reducePosition)
            {
                yield return null;

                if (deltaForStep < 1f / rotationSpeed)
                {
                    deltaForStep += Time.deltaTime;
                }
                else
                {
                    SelectNextSector();

                    deltaForStep = 0;
                }

                timerConstRotation += Time.deltaTime;
            }

            while (rotationSpeed > 1 || curentSector != rewards[reward])
            {
                yield return null;

                if (deltaForStep < 1f / rotationSpeed)
                {
                    deltaForStep += Time.deltaTime;
                }
                else
                {
                    SelectNextSector();

                    deltaForStep = 0;

                    rotationSpeed -= acceleration;
                }

                // Keeps the speed above zero so 1/speed stays finite and the wheel keeps stepping
                // until it reaches the reward sector.
                if (rotationSpeed < 1)
                {
                    rotationSpeed = 0.7f;
                }
            }

            // Price and reward are paid only after the wheel stops, so closing mid-spin charges
            // nothing.
            dataRoulette.Reference.Price.Pay(Payer);
            reward.Pay(Payer);

            // Cleared before the pauses so the idle blink can start again.
            this.spin = null;

            yield return new WaitForSeconds(1);

            StaticType.UI.Reaction(Message.SetPage, Page.Congratulation, Page.Roulette, reward);

            closeButton.interactable = true;
            startFortune.interactable = true;

            // The wheel refreshes for the next roll 4 seconds after the congratulation page is
            // requested.
            yield return new WaitForSeconds(4);
            UpdateInfo();
        }
    }
}
