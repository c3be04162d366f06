/*
 * Holds serialized image, text and button references for a special button and reports its UI item
 * type. DestroySelf removes its GameObject, while ID, Initialize and Move throw
 * NotImplementedException when called.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemSpecButtonMergeGames : UIBase, IUIItem
    {
        /// <summary>
        /// Two path fields and an id field, each given a default value here.
        /// </summary>
        private string backImagePath = string.Empty;
        private string iconPath = string.Empty;
        [SerializeField]
        Image backImage;
        [SerializeField]
        Image icon;
        [SerializeField]
        TextMeshProUGUI text;
        [SerializeField]
        Button button;
        int id = -1;

        public int ID
        {
            get { throw new System.NotImplementedException(); }
            set { throw new System.NotImplementedException(); }
        }

        public UIItemType ItemType
        {
            get
            {
                return UIItemType.ItemSpecButton;
            }
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(object[] parameters)
        {
            throw new System.NotImplementedException();
        }

        public void Move(int index)
        {
            throw new System.NotImplementedException();
        }
    }
}
