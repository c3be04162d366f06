/*
 * A list item that shows one offer row as left icon, translated middle text and right icon, built
 * from three strings given to Initialize in that order. Each part changes only when its field is
 * assigned and its string is not empty, and an icon keeps its old sprite when its path loads
 * nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemOfferView : UIBase, IUIItem
    {

        /// <summary>
        /// Always reports the GameObject's instance id, and assignments are ignored.
        /// </summary>
        public int ID
        {
            get
            {
                return gameObject.GetInstanceID();
            }
            set { }
        }


        [SerializeField]
        private Image leftIcon;
        [SerializeField]
        private TextMeshProUGUI middleText;
        [SerializeField]
        private Image rightIcon;

        void Init(string leftIcon_, string text_, string rightIcon_)
        {
            if (leftIcon != null && !leftIcon_.IsNullOrEmpty())
            {
                var icon = ResourcesLoader.Load<Sprite>(leftIcon_);
                if (icon != null)
                {
                    leftIcon.sprite = icon;
                }
            }

            if (middleText != null && !text_.IsNullOrEmpty())
            {
                middleText.text = text_.Translate();
            }

            if (rightIcon != null && !rightIcon_.IsNullOrEmpty())
            {
                var icon = ResourcesLoader.Load<Sprite>(rightIcon_);
                if (icon != null)
                {
                    rightIcon.sprite = icon;
                }
            }
        }

        public UIItemType ItemType { get { return UIItemType.ItemOfferView; } }

        public void Initialize(object[] parameters)
        {
            Init((parameters.Get<string>(0)),
                (parameters.Get<string>(1)),
                (parameters.Get<string>(2)));
        }

        public void Move(int index)
        {

        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }
    }
}
