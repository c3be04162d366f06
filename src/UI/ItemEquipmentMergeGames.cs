/*
 * Shows the current grade of one permanent bonus as a clickable icon with name, level and
 * description, and sends a shop-page request when it is clicked. Initialize binds the bonus data,
 * subscribes UpdateItem to its change event and wires the button; UpdateItem then redraws from the
 * bonus's current grade. A click first plays a ping-pong scale tween, and only the tween's
 * completion raises SetPage through the item's own subscriber list, which Start fills with the UI
 * instance. OnDestroy undoes both the bonus subscription and the UI subscription.
 */
using CyreLor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// UI элемент иконки быстрого выбора оборудования для корабля
    /// </summary>
    public class ItemEquipmentMergeGames : UIBase, IUIItem, ISender
    {
        #region public Members

        /// <summary>
        /// Backing field for ID; it stays -1 until Initialize or the ID setter assigns it.
        /// </summary>
        int id = -1;
        /// <inheritdoc cref="IUIItem.ID"/>>
        public int ID { get => id; set => id = value; }

        /// <inheritdoc cref="IUIItem.ItemType"/>
        public UIItemType ItemType => UIItemType.ItemEquipmentIcon;

        /// <inheritdoc cref="IUIItem.Description"/>
        public string Description { get => ItemType.ToString() + ID; set { } }

        /// <inheritdoc cref="ISender.Subscribers"/>
        public System.Collections.Generic.List<ISubscriber> Subscribers => subscribers;
        #endregion public Members

        #region Private Members

        [SerializeField]
        Image icon = default;

        [SerializeField]
        Button button = default;

        /// <summary>
        /// Bonus shown by this item; null means an empty slot, which disables the button and shows
        /// emptySprite.
        /// </summary>
        DataPermanentBonus bonusData = default;

        [SerializeField]
        TextMeshProUGUI captionText = default;
        [SerializeField]
        TextMeshProUGUI levelText = default;
        [SerializeField]
        TextMeshProUGUI descriptionText = default;

        /// <summary>
        /// Sprite shown when no bonus is bound.
        /// </summary>
        [SerializeField]
        Sprite emptySprite = default;
        /// <summary>
        /// Grade last read from the bonus in UpdateItem.
        /// </summary>
        ReferenceBonusGrade curGrade = null;
        #endregion Private Members

        #region ISender Members

        /// <inheritdoc cref="ISender.Subscribers"/>
        public System.Collections.Generic.List<ISubscriber> subscribers;

        #endregion ISender Members

        #region Public Methods
        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        #endregion Public Methods

        #region Unity Methods
        private void Start()
        {
            // Registers the UI instance as the receiver of this item's Event calls, so the click
            // message reaches it; without it Event has no one to notify.
            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
        }
        #endregion Unity Methods

        #region IUIItem Methods
        public void Initialize(params object[] parameters)
        {
            // Each Get names a type and an index; the bonus and the id are both requested at index
            // 0, but with different types.
            bonusData = parameters.Get<DataPermanentBonus>(0);
            id = parameters.Get<int>(0);
            if (bonusData != null)
            {
                // Redraws whenever the bonus reports a change; OnDestroy removes this handler
                // again.
                bonusData.OnChangedItem += UpdateItem;

            }
            UpdateItem();


            // The click goes through the tween first, and the page request is sent from the
            // tween's completion callback.
            button.onClick.AddListener(TweenOnClickButton);
        }
        void TweenOnClickButton()
        {
            button.transform.TweenScale(OnButtonClick, TweenMode.PingPong);
        }
        void OnButtonClick()
        {
            // Asks subscribers to open the shop page; the extra 1 travels with the message as a
            // parameter.
            Event(Message.SetPage, Page.Shop, 1);
        }
        /// <summary>
        /// Обновление UI элемента состояния выбранной единицы вооружения
        /// </summary>
        public void UpdateItem()
        {
            // The button is clickable only while a bonus is bound.
            button.interactable = bonusData != null;
            if (bonusData != null)
            {
                curGrade = bonusData.CurrentGrade;

                if (icon != null)
                {
                    Sprite sprite = ResourcesLoader.Load<Sprite>(curGrade.Icon);
                    // A failed load keeps the previous sprite instead of clearing it.
                    if (sprite != null)
                    {
                        icon.sprite = sprite;
                    }
                }
                if (captionText != null)
                {
                    captionText.text = curGrade.Name.Translate();
                }
                if (levelText != null)
                {
                    // For level 3 this gives the translated c_lv text wrapped as "(…3)".
                    levelText.text = "(" + "c_lv".Translate() + curGrade.Level + ")";
                }
                if (descriptionText != null)
                {
                    descriptionText.text = curGrade.Description.Translate();
                }
            }
            else
            {
                icon.sprite = emptySprite;
            }
        }


        public void OnDestroy()
        {
            if (bonusData != null)
            {
                // Detaches from the bonus so it no longer calls UpdateItem on a destroyed item.
                bonusData.OnChangedItem -= UpdateItem;
            }
            RemoveSubscriber(ExtensionsBase.Instance(StaticType.UI));
        }
        #endregion UpdateItem

        #region IUIItem Methods

        public void Move(int index)
        {
        }
        #endregion IUIItem Methods

        #region ISender Methods

        /// <inheritdoc cref="ISender.AddSubscriber(ISubscriber)"/>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                // Null subscribers are logged with the Description, for example ItemEquipmentIcon5
                // for ID 5, and then ignored.
                Debug.LogErrorFormat("Subscriber is null! {0}", Description);
                return;
            }
            if (Subscribers == null)
            {
                // The list is created lazily on the first add; a fresh list cannot hold
                // duplicates, so the Contains check is only needed afterwards.
                subscribers = new System.Collections.Generic.List<ISubscriber> { };
            }
            else if (Subscribers.Contains(subscriber))
            {
                return;
            }
            Subscribers.Add(subscriber);

        }

        /// <inheritdoc cref="ISender.RemoveSubscriber(ISubscriber)"/>
        public void RemoveSubscriber(ISubscriber subscriber)
        {
            if (subscriber != null)
            {
                Subscribers.Remove(subscriber);
            }
        }

        /// <inheritdoc cref="ISender.Event(Message, object[])"/>
        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                // Subscribers receive the message in the order they were added.
                Subscribers[i].Reaction(message, parameters);
            }
        }
        #endregion ISender Methods
    }
}
