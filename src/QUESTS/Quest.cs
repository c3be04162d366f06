/*
 * A serializable quest definition. It exposes its id, which defaults to -1, a runtime active flag,
 * and a name, description and icon read through its view. Its item type is always ItemQuest.
 */
using UnityEngine;

namespace CyreLor.QUESTS
{
    [System.Serializable]
    public class Quest : IQuest
    {
        [SerializeField] private QuestView view;
        [SerializeField] private QuestData data;
        [SerializeField] private int[] subQuests;
        [SerializeField] private int id = -1;

        public bool IsActive { get; set; }

        public int ID => id;

        public string Name => view.Name;

        public string Description => view.Description;

        public string Icon => view.Icon;

        public UIItemType ItemType => UIItemType.ItemQuest;
    }
}
