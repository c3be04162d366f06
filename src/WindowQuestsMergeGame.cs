/*
 * Quests window that builds one item for each daily quest and each achievement from the sorted
 * quest reference list, and places them in separate containers. While the window is shown it
 * listens to quest collection changes and re-runs UpdateBonuses, which hides the daily block once
 * every daily quest is collected. Items are created on the first update and kept for later shows,
 * keyed by their quest data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowQuestsMergeGame : UI.Window
    {
        [SerializeField] private ScrollRect scroller = null;
        [SerializeField] private RectTransform ctrDailyQuestsPlacer = null;
        [SerializeField] private RectTransform ctrAchievmentsPlacer = null;
        [SerializeField] private GameObject objDailyContainer = null;

        private ReferenceQuests referenceQuests = null;
        private DataQuests dataQuests = null;
        private DataResources dataResources = null;

        private Dictionary<DataQuest, UI.ItemQuestMergeGames> daylyItems = null;
        private Dictionary<DataQuest, UI.ItemQuestMergeGames> achieveItems = null;

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            // The quest, reference and resource collections are looked up once and cached across
            // shows.
            if (dataQuests == null)
            {
                dataQuests = ExtensionsBase.GetDatas<DataQuests>(ReferenceType.Quests);
            }

            if (dataQuests != null)
            {
                // Subscribed on every show and removed in AfterHide, so each show adds one handler
                // that the next hide takes away.
                dataQuests.OnChangedCollection += UpdateBonuses;
            }
            
            if (referenceQuests == null)
            {
                referenceQuests = ExtensionsBase.GetRefs<ReferenceQuests>(ReferenceType.Quests);
            }

            if (dataResources == null)
            {
                dataResources = ExtensionsBase.GetDatas<DataResources>(ReferenceType.Resources);
            }
            // Passes the resources reference's FilterShops to the player panel on every show.
            CyreLor.UI.PanelPlayer.Instance.Set(dataResources.Reference.FilterShops);

            UpdateBonuses();

            // A normalized position of 1 scrolls the list to its top.
            scroller.verticalNormalizedPosition = 1.0f;
        }

        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);

            if (dataQuests != null)
            {
                dataQuests.OnChangedCollection -= UpdateBonuses;
            }
        }

        private void CheckAndCreate()
        {
            if (referenceQuests != null)
            {
                // Items are built only while at least one dictionary is still null; once both
                // exist, later calls skip creation entirely.
                if (achieveItems == null || daylyItems == null)
                {
                    if (achieveItems == null)
                    {
                        achieveItems = new Dictionary<DataQuest, UI.ItemQuestMergeGames>();
                    }
                    else
                    {
                        foreach (DataQuest data in achieveItems.Keys)
                        {
                            achieveItems[data].DestroySelf();
                        }
                    }

                    if (daylyItems == null)
                    {
                        daylyItems = new Dictionary<DataQuest, UI.ItemQuestMergeGames>();
                    }
                    else
                    {
                        foreach (DataQuest data in daylyItems.Keys)
                        {
                            daylyItems[data].DestroySelf();
                        }
                    }

                    foreach (var quest in referenceQuests.ItemsSorted)
                    {
                        // The cast assumes every entry in ItemsSorted is a ReferenceQuest.
                        var questRef = (ReferenceQuest)quest;
                        var dataQuest = (DataQuest)quest.Data;
                        if (dataQuest == null)
                        {
                            // A quest with no data is logged and skipped, so it gets no item.
                            Debug.LogErrorFormat("{0} data is null! ", quest.Id);
                            continue;
                        }
                        // Quests in any other section get no item in this window.
                        if (questRef.Section == QuestSection.Daily)
                        {
                            daylyItems[dataQuest] = ExtensionMethods.Create<UI.ItemQuestMergeGames>(UIItemType.ItemQuestView, ctrDailyQuestsPlacer, dataQuest);
                        }
                        else if (questRef.Section == QuestSection.Achievements)
                        {
                            achieveItems[dataQuest] = ExtensionMethods.Create<UI.ItemQuestMergeGames>(UIItemType.ItemQuestView, ctrAchievmentsPlacer, dataQuest);
                        }
                    }
                }
            }
        }

        public void UpdateBonuses()
        {
            if (dataQuests == null)
            {
                return;
            }
            CheckAndCreate();
            if (daylyItems != null)
            {
                var countCollected = 0;
                foreach (DataQuest data in daylyItems.Keys)
                {
                    if (data.State == QuestState.Collected)
                    {
                        countCollected++;
                    }
                }
                // The daily block stays visible while any daily quest is uncollected; e.g. 3
                // quests with 3 collected gives 3 < 3, which is false and hides the block, and
                // with no daily quests at all 0 < 0 hides it too.
                objDailyContainer.SetActive(countCollected < daylyItems.Count);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Also unsubscribes here in case the window is destroyed while it is shown.
            if (dataQuests != null)
            {
                dataQuests.OnChangedCollection -= UpdateBonuses;
            }
        }
    }
}
