/*
 * Keeps the current score, best score and gold labels in step with game data found by configurable
 * ids. Start looks up each data object, subscribes a per-label refresh to its change event and
 * fills all three labels. OnDestroy removes those subscriptions. Every refresh writes the value
 * and runs TweenScale on the label between Vector3.one and 1.3 times that, in PingPong mode.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;

namespace CyreLor.HERO
{
    public class PanelStates : UIBase
    {
        [SerializeField]
        private TextMeshProUGUI curPoints;
        [SerializeField]
        private TextMeshProUGUI bestPoints;
        
        [SerializeField]
        private TextMeshProUGUI goldAmount;

        private DataLong curPointsData;
        private DataLong bestPointsData;
        private DataResource goldAmountData;

        [SerializeField]
        private string curPintsLongsId = "longs.score";
        [SerializeField]
        private string bestPintsLongsId = "longs.score.best";
        [SerializeField]
        private string resourceGoldId = "resources.gold";

        protected void Start()
        {
            // A lookup that returns null leaves the field null and adds no handler.
            if (curPointsData == null)
            {
                curPointsData = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, curPintsLongsId);
                if (curPointsData != null)
                {
                    curPointsData.OnChangedItem += UpdateCurrent;
                }
            }

            if (bestPointsData == null)
            {
                bestPointsData = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, bestPintsLongsId);
                if (bestPointsData != null)
                {
                    bestPointsData.OnChangedItem += UpdateBest;
                }
            }

            if (goldAmountData == null)
            {
                goldAmountData = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, resourceGoldId);
                if (goldAmountData != null)
                {
                    goldAmountData.OnChangedItem += UpdateGold;
                }
            }

            // The initial fill needs all three data objects resolved, because the refresh methods
            // read Value without a null check.
            UpdateData();
        }

        /// <summary>
        /// Removes exactly the handlers added in Start; fields left null by a failed lookup are
        /// skipped.
        /// </summary>
        private void OnDestroy()
        {
            if (curPointsData != null)
            {
                curPointsData.OnChangedItem -= UpdateCurrent;
            }
            if (bestPointsData != null)
            {
                bestPointsData.OnChangedItem -= UpdateBest;
            }
            if (goldAmountData != null)
            {
                goldAmountData.OnChangedItem -= UpdateGold;
            }
        }

        private void UpdateData()
        {
            UpdateBest();
            UpdateCurrent();
            UpdateGold();
        }

        private void UpdateBest()
        {
            if (bestPoints != null)
            {
                bestPoints.text = bestPointsData.Value.ToString();
                // Best score and gold start a new pulse without stopping earlier tweens on the
                // label.
                bestPoints.transform.TweenScale(null, Vector3.one, Vector3.one * 1.3f, 0.05f, TweenMode.PingPong);
            }
        }

        private void UpdateGold()
        {
            if (goldAmount != null)
            {
                goldAmount.text = goldAmountData.Value.ToString();
                goldAmount.transform.TweenScale(null, Vector3.one, Vector3.one * 1.3f, 0.05f, TweenMode.PingPong);
            }
        }

        private void UpdateCurrent()
        {
            if (curPoints != null)
            {
                curPoints.text = curPointsData.Value.ToString();
                // Only the current score stops its running tweens first. Each score change
                // therefore restarts the pulse instead of starting one while an earlier tween on
                // this label is still going.
                curPoints.transform.StopAllTweens();
                curPoints.transform.TweenScale(null, Vector3.one, Vector3.one * 1.3f, 0.05f, TweenMode.PingPong);
            }
        }
    }
}
