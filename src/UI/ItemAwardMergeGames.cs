/*
 * Award icon for a quest grade: it shows the active icon once the quest is completed and the
 * inactive icon otherwise. Initialize reads the quest data, its grade reference and the id from
 * the parameters, subscribes to quest changes and refreshes at once; OnDestroy unsubscribes and
 * relies on Initialize having set dataQuest.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemAwardMergeGames : UIBase, IUIItem
    {
        [SerializeField] private Image icon;
        [SerializeField] private Image backImage;
        [SerializeField] private AwardType awardType;
        private DataQuest dataQuest;
        private ReferenceQuestGrade refQuest;

        private int id = -1;
        public int ID { get => id; set => id = value; }
        public UIItemType ItemType => UIItemType.ItemAwardIcon;

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(object[] parameters)
        {
            dataQuest = parameters.Get<DataQuest>(0);
            refQuest = parameters.Get<ReferenceQuestGrade>(0);
            
            // Subscribing before the first refresh lets later state changes swap the icon.
            dataQuest.OnChangedItem += UpdateItem;
            UpdateItem();
            
            id = parameters.Get<int>(0);
        }

        private void UpdateItem()
        {
            if (icon != null)
            {
                if (dataQuest.State == QuestState.Completed)
                {
                    
                    // Resources.Load returns null for a missing path, and the current sprite is
                    // then kept; the inactive branch below does the same.
                    Sprite _icon = Resources.Load<Sprite>(refQuest.Icon);
                    if (_icon != null)
                        icon.sprite = _icon;
                }
                else
                {
                    Sprite _unactiveIcon = Resources.Load<Sprite>(refQuest.IconUnactive);
                    if (_unactiveIcon!=null)
                    {
                        icon.sprite = _unactiveIcon;
                    }
                }
                
            }
            
        }

        private void OnDestroy()
        {
            dataQuest.OnChangedItem -= UpdateItem;
            
        }
        public void Move(int index)
        {
        }
    }
}
