/*
 * Shows one reward entry. Initialize takes a ReferenceRewardUniversal from parameter 0, loads its
 * icon and translates its right-hand text, each only when the matching component is assigned. ID
 * is a plain stored value that defaults to -1.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemSpecialGiftMergeGames : UIBase, IUIItem
    {
        [SerializeField]
        Image icon;

        [SerializeField]
        TextMeshProUGUI boostInfoText;

        private ReferenceRewardUniversal reward;

        private int id = -1;

        public int ID
        {
            get { return id; }
            set { this.id = value; }
        }

        public UIItemType ItemType
        {
            get
            {
                return UIItemType.ItemSpecialGift;
            }
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(object[] parameters)
        {
            this.reward = parameters.Get<ReferenceRewardUniversal>(0);

            if (this.icon != null)
            {
                Sprite resource = ResourcesLoader.Load<Sprite>(reward.Icon);

                // A sprite that fails to load keeps the prefab's sprite.
                if (resource != null)
                {
                    icon.sprite = resource;
                }
            }

            if (this.boostInfoText != null)
            {
                this.boostInfoText.text = reward.TextRight.Translate();
            }
        }

        public void Move(int index)
        {
            throw new System.NotImplementedException();
        }
    }
}
