/*
 * Builds a level-up window that lists a rank's rewards and shows progress along gem-reward
 * milestones. All ranks are sorted by level and grouped into RewardsInterval objects of up to four
 * milestone ranks, keyed by their levels and built once on the first progress update.
 * GetCurrentInterval picks the interval around the current level, and GetFillAmount turns the
 * position inside it into a 0 to 1 slider value. The step labels and reached markers come from the
 * same interval, and the window subscribes to the rank's OnUpdate so progress redraws when the
 * rank changes.
 */
namespace CyreLor
{
    using CyreLor.UI;
    using System;
    using System.Collections.Generic;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using static UnityEngine.Object;

    /// <summary>
    /// Holds up to four milestone ranks: a start and three steps, filled in that order.
    /// </summary>
    public class RewardsInterval
    {
        public IRank startRank;
        public IRank firstStepRank;
        public IRank secondStepRank;
        public IRank thirdStepRank;

        /// <summary>
        /// Fills the first empty slot and returns true while start, first or second was filled. The
        /// call that fills third returns false, and so does every later call, which changes
        /// nothing.
        /// </summary>
        public bool FillRank(IRank rank)
        {
            if (startRank == null)
                startRank = rank;
            else if (firstStepRank == null)
                firstStepRank = rank;
            else if (secondStepRank == null)
                secondStepRank = rank;
            else
            {
                if (thirdStepRank == null)
                    thirdStepRank = rank;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Packs the slot levels into x, y, z and w, with 0 for an empty slot; for example, ranks
        /// at 1, 5 and 10 give (1, 5, 10, 0). ExcludeRewardIntervals uses this as the dictionary
        /// key.
        /// </summary>
        public Vector4 GetLevels()
        {
            Vector4 levels = new Vector4(0, 0, 0, 0);
            if (startRank != null)
                levels.x = startRank.Level;
            if (firstStepRank != null)
                levels.y = firstStepRank.Level;
            if (secondStepRank != null)
                levels.z = secondStepRank.Level;
            if (thirdStepRank != null)
                levels.w = thirdStepRank.Level;
            return levels;
        }
    }

    public class WindowLevelUpMergeGame : Window
    {

        [SerializeField] private Button buttonExit;

        [Space, SerializeField] private TextMeshProUGUI txtUserLevel;
        [SerializeField] private RectTransform cntAwardItems;

        [Space, SerializeField] private Slider experienceProgress;
        [SerializeField] private TextMeshProUGUI txtStartLevel;

        [SerializeField] private TextMeshProUGUI txtFirstStepLevel;
        [SerializeField] private GameObject objGotText1;

        [SerializeField] private TextMeshProUGUI txtSecondStepLevel;
        [SerializeField] private GameObject objGotText2;

        [SerializeField] private TextMeshProUGUI txtThirdStepLevel;
        [SerializeField] private GameObject objGotText3;

        [SerializeField] private Image imgFirstStepLevel;
        [SerializeField] private Image imgSecondStepLevel;
        [SerializeField] private Image imgThirdStepLevel;

        IRank rank;
        ReferencePrices rewards;

        int startLevel;

        List<IUIItem> rewardItems;
        /// <summary>
        /// Built once by ExcludeRewardIntervals and kept for the window's lifetime.
        /// </summary>
        Dictionary<Vector4, RewardsInterval> rewardIntervals;

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);

            UpdateInfo(parameters.Get<IRank>(0));
        }

        public void UpdateInfo(IRank newRank)
        {
            // Unsubscribes from the previous rank only when a different one arrives; a null rank
            // clears the field and stops before any display update.
            if (rank != newRank && rank != null)
            {
                rank.OnUpdate -= OnUpdateRank;
            }

            rank = newRank;

            if (rank == null)
                return;

            rank.OnUpdate += (OnUpdateRank);

            if (txtUserLevel != null)
                txtUserLevel.text = newRank.Level.ToString();

            // The cast requires the rank to be a ReferenceRank.
            rewards = ((ReferenceRank)rank).Rewards;

            OnUpdateRank();
            UpdateRewards();
        }

        /// <summary>
        /// Walks the ranks in ascending level. Level 1 ranks always enter the current interval;
        /// other ranks enter once per gems reward they carry, so a rank with two gems entries is
        /// filled twice. When FillRank returns false, the full interval is stored and a new one
        /// starts at that same rank, so one interval's last step is the next one's start. Example
        /// with gem levels 5, 10, 15 and 20 after level 1: (1, 5, 10, 15) is stored, then the
        /// leftover (15, 20, 0, 0) after the loop.
        /// </summary>
        private void ExcludeRewardIntervals()
        {
            RewardsInterval currentInterval = null;
            List<ReferenceRank> ranksList = ExtensionsBase.GetRefs<ReferenceRanks>(ReferenceType.Ranks).Items.Convert<ReferenceRank>();
            ranksList.Sort((p1, p2) => p1.Level.CompareTo(p2.Level));
            foreach (ReferenceRank rank in ranksList)
            {
                if (rank.Level == 1)
                {
                    if (currentInterval == null)
                        currentInterval = new RewardsInterval();
                    currentInterval.FillRank(rank);
                    continue;
                }

                if (rank.Rewards != null)
                {
                    foreach (ReferencePrice price in rank.Rewards.Items)
                    {
                        if (price.ResourceType == ReferenceType.Resources && price.ResourceId == "resources.gems")
                        {
                            if (currentInterval == null)
                                currentInterval = new RewardsInterval();

                            if (currentInterval.FillRank(rank) == false)
                            {
                                if (rewardIntervals == null)
                                    rewardIntervals = new Dictionary<Vector4, RewardsInterval>();
                                rewardIntervals.Add(currentInterval.GetLevels(), currentInterval);
                                currentInterval = new RewardsInterval();
                                currentInterval.FillRank(rank);
                            }
                        }
                    }
                }
            }
            if (currentInterval.startRank != null)
            {
                if (rewardIntervals == null)
                    rewardIntervals = new Dictionary<Vector4, RewardsInterval>();
                rewardIntervals.Add(currentInterval.GetLevels(), currentInterval);
            }
        }

        /// <summary>
        /// For each key, the end is its last non-zero component (w, else z, else y, else x). The
        /// first interval with x ≤ level ≤ end is returned, in the dictionary's enumeration order.
        /// With keys (1, 5, 10, 15) and (15, 20, 0, 0), level 17 matches the second; a level above
        /// every end gets the last enumerated interval.
        /// </summary>
        private RewardsInterval GetCurrentInterval(IRank current)
        {
            float nextStep = 0;
            Vector4 lastKey = Vector4.zero;
            foreach (Vector4 item in rewardIntervals.Keys)
            {
                nextStep = item.w == 0 ? item.z == 0 ? item.y == 0 ? item.x : item.y : item.z : item.w;
                lastKey = item;
                if (current.Level >= item.x && current.Level <= nextStep)
                    return rewardIntervals[item];
            }
            return lastKey != Vector4.zero ? rewardIntervals[lastKey] : null;
        }

        /// <summary>
        /// Each step segment adds its position clamped to 0..1, and the sum is divided by the
        /// number of segments. An interval with no first step counts as full (1), and with one
        /// segment the value is returned undivided. Example for (1, 5, 10, 15) at level 7: (7-1)/4
        /// = 1.5 → 1, (7-5)/5 = 0.4, (7-10)/5 = -0.6 → 0, so 1.4 / 3 ≈ 0.47.
        /// </summary>
        private float GetFillAmount(RewardsInterval interval, IRank current)
        {
            float amount = 0;

            if (interval != null)
            {
                if (interval.firstStepRank != null)
                {
                    float percent = GetIntervalPercent(interval.startRank.Level, current.Level, interval.firstStepRank.Level);
                    amount += NormalizeValue(percent);
                }
                else
                {
                    return 1f;
                }

                if (interval.secondStepRank != null)
                {
                    float percent = GetIntervalPercent(interval.firstStepRank.Level, current.Level, interval.secondStepRank.Level);
                    amount += NormalizeValue(percent);
                }
                else
                {
                    return amount;
                }

                if (interval.thirdStepRank != null)
                {
                    float percent = GetIntervalPercent(interval.secondStepRank.Level, current.Level, interval.thirdStepRank.Level);
                    amount += NormalizeValue(percent);
                }
                else
                {
                    return amount / 2;
                }

                return amount / 3;
            }
            else
                return 0;
        }

        /// <summary>
        /// Linear position of cur_lv between the two levels; below begin it is negative and beyond
        /// end it is above 1, which callers clamp.
        /// </summary>
        private float GetIntervalPercent(float begin_lv, float cur_lv, float end_lv)
        {
            return (cur_lv - begin_lv) / (end_lv - begin_lv);
        }

        private void UpdateProgressImage(IRank current)
        {
            if (experienceProgress != null)
            {
                if (rewardIntervals == null)
                {
                    // Built on the first update only; later rank changes reuse the cached
                    // intervals.
                    ExcludeRewardIntervals();
                }

                var interval = GetCurrentInterval(current);
                if (interval != null)
                {
                    if (txtStartLevel != null && interval.startRank != null)
                    {
                        txtStartLevel.text = "c_lv".Translate() + " " + interval.startRank.Level;
                    }

                    // Each step label's parent is shown only when its step exists, and the
                    // matching reached marker is shown once the current level is at or past that
                    // step.
                    if (txtFirstStepLevel != null && interval.firstStepRank != null)
                    {
                        txtFirstStepLevel.gameObject.transform.parent.gameObject.SetActive(true);
                        txtFirstStepLevel.text = "c_lv".Translate() + " " + interval.firstStepRank.Level;
                        if (objGotText1 != null)
                            objGotText1.SetActive(current.Level >= interval.firstStepRank.Level);
                    }
                    else if (txtFirstStepLevel != null)
                    {
                        // The label's parent is hidden only when the label is assigned; the same
                        // holds for the second and third labels.
                        txtFirstStepLevel.gameObject.transform.parent.gameObject.SetActive(false);
                    }

                    if (txtSecondStepLevel != null && interval.secondStepRank != null)
                    {
                        txtSecondStepLevel.gameObject.transform.parent.gameObject.SetActive(true);
                        txtSecondStepLevel.text = "c_lv".Translate() + " " + interval.secondStepRank.Level;
                        if (objGotText2 != null)
                            objGotText2.SetActive(current.Level >= interval.secondStepRank.Level);
                    }
                    else if (txtSecondStepLevel != null)
                    {
                        txtSecondStepLevel.gameObject.transform.parent.gameObject.SetActive(false);
                    }

                    if (txtThirdStepLevel != null && interval.thirdStepRank != null)
                    {
                        txtThirdStepLevel.gameObject.transform.parent.gameObject.SetActive(true);
                        txtThirdStepLevel.text = "c_lv".Translate() + " " + interval.thirdStepRank.Level;
                        if (objGotText3 != null)
                            objGotText3.SetActive(current.Level >= interval.thirdStepRank.Level);
                    }
                    else if (txtThirdStepLevel != null)
                    {
                        txtThirdStepLevel.gameObject.transform.parent.gameObject.SetActive(false);
                    }

                    experienceProgress.value = NormalizeValue(GetFillAmount(interval, current));
                }
            }
        }

        /// <summary>
        /// Clamps to 0..1; for example, 1.5 becomes 1 and -0.6 becomes 0.
        /// </summary>
        private float NormalizeValue(float value)
        {
            return value > 1 ? 1 : value < 0 ? 0 : value;
        }

        /// <summary>
        /// Destroys the items from the previous rank before rebuilding, so repeated shows don't
        /// stack them; when rewards is null, the previous items stay.
        /// </summary>
        private void UpdateRewards()
        {
            if (rewards != null)
            {
                if (rewardItems != null)
                {
                    foreach (IUIItem item in rewardItems)
                    {
                        item.DestroySelf();
                    }
                    rewardItems.Clear();
                }
                else { rewardItems = new List<IUIItem>(); }

                Debug.LogErrorFormat("Level rewards: {0}", rewards.Items.Count);
                foreach (ReferencePrice reward in rewards.Items)
                {
                    // Only resource, slot and spawn rewards get an item; other types are skipped.
                    if (reward.ResourceType == ReferenceType.Resources
                    || reward.ResourceType == ReferenceType.Slots
                    || reward.ResourceType == ReferenceType.Spawns)
                    {
                        rewardItems.Add(CreateRewardItem(reward));
                    }
                }
            }
        }

        private IUIItem CreateRewardItem(ReferencePrice reward)
        {
            IUIItem item = ExtensionMethods.Create(UIItemType.ItemLevelUpAward, cntAwardItems, reward);
            return item;
        }

        private void OnUpdateRank()
        {
            UpdateProgressImage(rank);
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Removes the OnUpdate subscription so the rank no longer calls into a destroyed
            // window.
            if (rank != null)
            {
                rank.OnUpdate -= OnUpdateRank;
            }
        }
    } // End Class
}
