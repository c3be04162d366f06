/*
 * Boost icon item that fills its caption from the parameters passed to Initialize and stays
 * subscribed to UI messages for its lifetime, added in Start and removed in OnDestroy. Reaction
 * receives messages but takes no action for any of them, Timer included.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemBoostIconMergeGames : UIBase, IUIItem, ISubscriber
    {
        #region Fields

        [SerializeField] private BoostIconType type;

        [SerializeField] private Image icon;
        [SerializeField] private TextMeshProUGUI boostInfoText;
        [SerializeField] private Button button;

        private string iconString = string.Empty;
        private int id = -1;

        #endregion
        #region Properties

        public int ID { get => id; set => id = value; }
        public UIItemType ItemType => UIItemType.ItemBoostIcon;
        /// <summary>
        /// Fixed text; assigning a value has no effect.
        /// </summary>
        public string Description { get => "[ItemBoostIcon]"; set { } }
        #endregion
        #region IUIItem

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(object[] parameters)
        {
            // The first string parameter is kept as the icon path, and the second is translated
            // for the caption.
            iconString = parameters.Get<string>(0);

            if (boostInfoText != null)
            {
                // Skipped when no caption text is assigned, so the item also works with only an
                // icon.
                boostInfoText.text = parameters.Get<string>(1).Translate();
            }

            id = parameters.Get<int>(0);
            type = parameters.Get<BoostIconType>(0);
        }
        public void Move(int index)
        {
        }

        #endregion

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Timer:

                    break;

                default:
                    break;
            }
        }
        #region Unity Methods

        private void Start()
        {
            #region Setup Message Subscriptions
            StaticType.UI.AddSubscriber(this);
            #endregion
        }

        private void OnDestroy()
        {
            #region Clear Message Subscriptions
            StaticType.UI.RemoveSubscriber(this);
            #endregion
        }
        #endregion
    }
}
