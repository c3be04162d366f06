/*
 * Drives one grid tile of a merge board from its DataSlot, whose state selects the view. A Hidden
 * slot shows a case that tweens in and lands, then opens to Normal on a click or after a 4.5
 * second timer. A Normal unit can be dragged; dropped on another Normal tile it swaps with a unit
 * of a different level, or merges with one of the same level into the next unit. A Busy unit, one
 * put on the way, is dimmed and can be returned. While another unit is dragged, the tile lights a
 * highlighter when the two levels match.
 */
using System.Collections;
using System.Collections.Generic;
using CyreLor.ATTRIBUTES;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemUnitMergeGames : UIBase, IUIItem, IDraggableObject, IDroppableObject
    {
        [SerializeField] private Image caseImage;
        [SerializeField] private Image icon0;
        [SerializeField] private Image icon1;

        [SerializeField] private TextMeshProUGUI level;
        [SerializeField] private GameObject levelGameObject;

        [SerializeField] private Button mainButton;
        [SerializeField] private Button returnButton;

        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private Image caseItege;

        [SerializeField] private Sprite caseUsual;
        [SerializeField] private Sprite caseShop;
        [SerializeField] private Sprite caseGold;

        [SerializeField, SoundMixerSelector(SoundMixer.UI)] private int soundMerge = 1;
        [SerializeField, EffectSelector] private int effectMerge = 1;
        [SerializeField, EffectSelector] private int effectMergeHighlighter = 13;

        [SerializeField, SoundMixerSelector(SoundMixer.UI)] private int soundOpenCase = 5;
        [SerializeField, EffectSelector] private int effectOpenCase = 5;

        [SerializeField, SoundMixerSelector(SoundMixer.UI)] private int soundLandingCase = 8;
        [SerializeField, EffectSelector] private int effectLandingCase = 8;

        [SerializeField, SoundMixerSelector(SoundMixer.UI)] private int soundReturnUnit = 9;

        [SerializeField, SoundMixerSelector(SoundMixer.UI)] private int soundPutUnitToWay = 2;

        [SerializeField] private Canvas canvas;

        [SerializeField] private RateUsHelperMergeGames rateUsHelper;

        [SerializeField] private Transform effectParent;

        /// <summary>
        /// Unit levels that, when reached for the first time through a merge, queue the VIP page if
        /// the VIP purchase count is zero.
        /// </summary>
        [SerializeField] private List<long> levelsOffer = new List<long> { 10, 20, 28, 35, 40, 45 };
        [SerializeField] private string dataVipId = "zalrarel.mergeship.purchases.vip";
        DataPurchase dataVip;
        /// <summary>
        /// Fetches the VIP purchase data on first use and caches it. A null result is fetched again
        /// on the next access.
        /// </summary>
        protected DataPurchase DataVip
        {
            get
            {
                if (dataVip == null)
                {
                    dataVip = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, dataVipId);
                }
                return dataVip;
            }
        }

        public string Icon => DataSlot.DataUnit.Reference.IconSlot;
        public DataSlot DataSlot => dataSlot;

        public string UnitId { get; private set; }

        /// <summary>
        /// The slot whose state and unit drive every visual and input decision in this class.
        /// </summary>
        private DataSlot dataSlot;

        /// <summary>
        /// Handle to the running NormalTimer, kept so StartToNormal can stop an earlier timer
        /// before it starts a new one.
        /// </summary>
        private Coroutine timer;

        /// <summary>
        /// The last level written to the level text. It starts at 0, so the first UpdateInfo writes
        /// the text unless the reference level is also 0.
        /// </summary>
        private long currentLevel;

        /// <summary>
        /// A pooled particle effect, enabled while a dragged unit of equal level could merge here.
        /// OnDestroy returns it to the pool.
        /// </summary>
        ParticleSystem highlighter;

        public int ID { get; set; }
        public UIItemType ItemType => UIItemType.ItemUnit;
        public DraggableObjectType Type => DraggableObjectType.Unit;

        public void DestroySelf()
        {
            Destroy(gameObject);
        }
        /// <summary>
        /// Stops the tweens on the tile, its icons and its case, so no tween callback reaches a
        /// destroyed item. It then unsubscribes from the drag controller, ends any drag of this
        /// item and returns the highlighter to the pool. Each service is checked for existence
        /// before use.
        /// </summary>
        private void OnDestroy()
        {
            rectTransform.StopAllTweens();
            icon0.transform.StopAllTweens();
            icon1.transform.StopAllTweens();
            caseImage.transform.StopAllTweens();

            if (ExtensionsBase.Exists(StaticType.DragAndDropController))
            {
                ExtensionsBase.Instance<IDragAndDropController>(StaticType.DragAndDropController).OnSetDraggable -= OnSetDraggable;
                ExtensionsBase.Instance<IDragAndDropController>(StaticType.DragAndDropController).EndDragObject(this);
            }

            if (ExtensionsBase.Exists(StaticType.Effects))
            {
                ExtensionsBase.Instance<IEffects>(StaticType.Effects).PutIntoPool(effectMergeHighlighter, highlighter);
            }
        }

        /// <summary>
        /// Both buttons call OnReturnClick, which acts only on a Busy slot, so tapping anywhere on
        /// a dimmed tile brings its unit back.
        /// </summary>
        public void Initialize(params object[] parameters)
        {
            dataSlot = parameters.Get<DataSlot>(0);

            returnButton.onClick.AddListener(OnReturnClick);
            mainButton.onClick.AddListener(OnReturnClick);

            name = "ItemUnitMergeGames";

            // The highlighter comes from the effect pool. It is hidden, then reparented under
            // effectParent without keeping its world position, and set to local z of -5.
            highlighter = ExtensionsBase.Instance<IEffects>(StaticType.Effects).Play(effectMergeHighlighter, effectParent.position, Quaternion.identity).GetComponent<ParticleSystem>();
            highlighter.gameObject.SetActive(false);
            highlighter.transform.SetParent(effectParent, false);
            highlighter.transform.localPosition = new Vector3(0, 0, -5);
            UpdateInfo();

            // The subscription is made after the highlighter exists and is removed in OnDestroy.
            ExtensionsBase.Instance<IDragAndDropController>(StaticType.DragAndDropController).OnSetDraggable += OnSetDraggable;
        }

        /// <summary>
        /// Called by the drag controller when the dragged object changes; null means nothing is
        /// being dragged, which hides the highlighter. Only a Normal tile reacts, and the tile
        /// being dragged ignores its own drag.
        /// </summary>
        private void OnSetDraggable(IDraggableObject draggableObject)
        {
            if (highlighter == null)
            {
                return;
            }
            if (DataSlot.State != UnitState.Normal)
            {
                return;
            }
            if (draggableObject == null)
            {
                highlighter.gameObject.SetActive(false);
            }
            else if (draggableObject.Type == DraggableObjectType.Unit)
            {
                ItemUnitMergeGames item = (ItemUnitMergeGames)draggableObject;

                if (item == this)
                {
                    return;
                }
                DataSlot otherDataSlot = item.DataSlot;
                // The highlighter is shown only when the levels match. For example, dragging a
                // level 3 unit lights each other Normal level 3 tile and hides it on the rest.
                highlighter.gameObject.SetActive(otherDataSlot.DataUnit.Reference.Level == DataSlot.DataUnit.Reference.Level);
                highlighter.Play();

            }
        }
        /// <summary>
        /// Called when this unit is dropped on the way. It marks the slot Busy, the state
        /// UpdateInfo shows with 0.3 alpha and the return button.
        /// </summary>
        public void PutIntoWay()
        {
            DataSlot.SetState(UnitState.Busy);
            ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundPutUnitToWay);
            ExtensionsBase.Reaction(StaticType.UI, Message.PutUnitToWay);
        }

        /// <summary>
        /// Matches the visuals to the slot state. Hidden shows the case and hides both icons, Busy
        /// dims the tile and shows the return button, and Normal shows the level badge. Each
        /// SetActive is guarded by an activeSelf check, so objects already in the right state are
        /// not toggled.
        /// </summary>
        public void UpdateInfo()
        {
            UnitId = dataSlot.UnitId;

            ReferenceUnit reference = dataSlot.DataUnit.Reference;

            if (currentLevel != reference.Level)
            {
                currentLevel = reference.Level;
                level.text = currentLevel.ToString();
            }

            bool state = dataSlot.State == UnitState.Hidden;

            if (caseImage.gameObject.activeSelf != state)
            {
                caseImage.gameObject.SetActive(state);
            }

            if (icon0.gameObject.activeSelf != !state)
            {
                icon0.gameObject.SetActive(!state);
            }
            if (icon1.gameObject.activeSelf != !state)
            {
                icon1.gameObject.SetActive(!state);
            }

            // An unlisted box type keeps whatever case sprite was set before.
            switch (dataSlot.BoxType)
            {
                case UnitBoxType.Usual:
                    caseImage.sprite = caseUsual;
                    break;
                case UnitBoxType.Shop:
                    caseImage.sprite = caseShop;
                    break;
                case UnitBoxType.Gold:
                    caseImage.sprite = caseGold;
                    break;
                default:
                    break;
            }
            // If the icon cannot be loaded, both icons keep their previous sprite.
            Sprite iconShip = ResourcesLoader.Load<Sprite>(reference.IconSlot);
            if (iconShip != null)
            {
                icon0.sprite = iconShip;
                icon1.sprite = iconShip;
            }
            canvasGroup.alpha = dataSlot.State == UnitState.Busy ? 0.3f : 1f;

            bool b = dataSlot.State == UnitState.Busy;

            if (returnButton.gameObject.activeSelf != b)
            {
                returnButton.gameObject.SetActive(b);
            }

            bool v = dataSlot.State == UnitState.Normal;

            if (levelGameObject.activeSelf != v)
            {
                levelGameObject.SetActive(v);
            }

            // For a Hidden slot, the case is tweened for one second using a point one screen
            // height above its position. StartToNormal runs when the tween ends.
            if (dataSlot.State == UnitState.Hidden)
            {
                caseImage.transform.TweenPosition(StartToNormal, caseImage.transform.position + Vector3.up * Screen.height, Vector2.zero, 1f);
            }
        }

        /// <summary>
        /// Runs when the case tween ends. It first stops any earlier timer so only one is pending,
        /// then marks the case landed. The 4.5 second auto-open starts only once the main tutorial
        /// is completed; before that the case opens only on a click.
        /// </summary>
        private void StartToNormal()
        {
            if (timer != null)
            {
                StopCoroutine(timer);
            }
            OnLanding();
            if (ExtensionsBase.GetData<DataTutorial>(ReferenceType.Tutorials, "tutorials.main").IsCompleted)
            {
                timer = StartCoroutine(NormalTimer());
            }
        }

        private IEnumerator NormalTimer()
        {
            yield return new WaitForSeconds(4.5f);
            SetNormal();
        }

        /// <summary>
        /// Sets a Busy unit back to Normal and announces ReturnUnit. Clicks in any other state do
        /// nothing.
        /// </summary>
        private void OnReturnClick()
        {
            if (dataSlot.State == UnitState.Busy)
            {
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundReturnUnit);
                dataSlot.SetState(UnitState.Normal);
                ExtensionsBase.Reaction(StaticType.UI, Message.ReturnUnit);
            }
        }

        public void OnPointerClick(int mouseButton)
        {
            SetNormal();
        }

        /// <summary>
        /// Opens a Hidden case only after it has landed, so clicks while it is still moving are
        /// ignored. A slot that is already open is left alone, so the timer firing after a manual
        /// open has no effect.
        /// </summary>
        private void SetNormal()
        {
            if (!landed)
            {
                return;
            }
            if (dataSlot.State == UnitState.Hidden)
            {
                dataSlot.SetState(UnitState.Normal);

                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundOpenCase);
                ExtensionsBase.Instance<IEffects>(StaticType.Effects).Play(effectOpenCase, this.rectTransform.position, Quaternion.identity);

                ExtensionsBase.Reaction(StaticType.UI, Message.OpenBox);
            }
        }
        /// <summary>
        /// Set by OnLanding when the case tween completes; SetNormal checks it.
        /// </summary>
        bool landed;
        private void OnLanding()
        {
            landed = true;
            ExtensionsBase.Reaction(StaticType.UI, Message.LandingBox);
            ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundLandingCase);
            ExtensionsBase.Instance<IEffects>(StaticType.Effects).Play(effectLandingCase, this.rectTransform.position, Quaternion.identity);
        }

        public void OnPointerDown(int mouseButton)
        {
            Debug.Log(name + " on mouse click!");
        }

        public void OnPointerUp(int mouseButton)
        {
            Debug.Log(name + " OnPointerUp!");
        }

        /// <summary>
        /// Only Normal units start a drag; Hidden cases and Busy units stay where they are.
        /// </summary>
        public void OnStartDrag()
        {
            if (dataSlot.State != UnitState.Normal)
            {
                return;
            }
            OnStartDragObject();
        }

        public void OnPointerUnitUp()
        {
            ExtensionsBase.Reaction(StaticType.UI, Message.DragUnitEnd);
        }

        /// <summary>
        /// DragUnitEnd is sent in every state. Restoring alpha and ending the drag happen only for
        /// a Normal unit.
        /// </summary>
        public void OnEndDrag()
        {
            OnPointerUnitUp();
            if (dataSlot.State != UnitState.Normal)
            {
                return;
            }
            canvasGroup.alpha = 1f;
            ExtensionsBase.Instance<IDragAndDropController>(StaticType.DragAndDropController).EndDragObject(this);
        }

        /// <summary>
        /// Only a Normal tile registers itself with the drag controller as a drop target.
        /// </summary>
        public void OnDrop()
        {
            if (dataSlot.State != UnitState.Normal)
            {
                return;
            }
            ExtensionsBase.Instance<IDragAndDropController>(StaticType.DragAndDropController).DropObject(this);

        }

        public void Move(int index)
        {

        }

        /// <summary>
        /// Announces the drag, hands this item to the controller and fades the tile to half alpha
        /// while it is carried.
        /// </summary>
        public void OnStartDragObject()
        {
            ExtensionsBase.Reaction(StaticType.UI, Message.DragUnitStart);
            ExtensionsBase.Instance<IDragAndDropController>(StaticType.DragAndDropController).StartDragObject(this);
            canvasGroup.alpha = 0.5f;
        }

        public void OnDropObject()
        {
            canvasGroup.alpha = 1f;
        }

        /// <summary>
        /// Handles another tile's unit dropped here. With different levels the two slots swap
        /// units; tempId saves the dragged unit's reference id before the dragged slot is
        /// overwritten. With equal levels the dragged slot is emptied, and the two icons bounce
        /// before OnMerge upgrades this slot. A unit with no NextUnit, the top level, is not
        /// merged.
        /// </summary>
        public void OnDropObject(IDraggableObject draggableObject)
        {
            if (draggableObject.Type != DraggableObjectType.Unit)
            {
                return;
            }
            ItemUnitMergeGames draggableItemUnit = (ItemUnitMergeGames)draggableObject;

            DataUnit draggableDataUnit = draggableItemUnit.DataSlot.DataUnit;

            if (draggableDataUnit.Reference.Level != dataSlot.DataUnit.Reference.Level)
            {
                string tempId = draggableDataUnit.ReferenceId;

                draggableItemUnit.DataSlot.SetUnit(DataSlot.UnitId, UnitAction.Moved);

                DataSlot.SetUnit(tempId, UnitAction.Moved);
            }
            else
            {
                ReferenceUnit nextUnit = draggableDataUnit.Reference.NextUnit;

                if (nextUnit != null)
                {
                    draggableItemUnit.DataSlot.SetUnit(null, UnitAction.Removed);

                    // Raises this canvas above its neighbours during the bounce; OnMerge sets it
                    // back to 2.
                    canvas.sortingOrder = 3;
                    // The icons move apart by 0.75 of their width and back over 0.15 seconds; a
                    // 100-wide icon shifts 75 units each way. Only icon0's tween carries the
                    // callback, so OnMerge runs once.
                    icon0.transform.TweenPosition(() => OnMerge(nextUnit, draggableItemUnit), icon0.transform.localPosition + new Vector3(-icon0.rectTransform.rect.size.x * 0.75f, 0, 0), 0.15f, CyreLor.TweenMode.PingPong);
                    icon1.transform.TweenPosition(null, icon1.transform.localPosition + new Vector3(icon1.rectTransform.rect.size.x * 0.75f, 0, 0), 0.15f, CyreLor.TweenMode.PingPong);
                }
            }
        }

        /// <summary>
        /// Puts the next unit into this slot, then pays that unit's creation reward to the Payer.
        /// </summary>
        private void OnMerge(ReferenceUnit nextUnit, ItemUnitMergeGames draggableItemUnit)
        {

            canvas.sortingOrder = 2;
            dataSlot.SetUnit(nextUnit.Id, UnitAction.Merged);

            nextUnit.RewardOnCreate.Pay(Payer);

            // OwnNumber 1 marks the first unit of this kind. It queues the research page, starts
            // the rate-us helper from level 5 up, may queue the VIP page and sends a ship_unlock
            // analytics event with the id and level.
            if (dataSlot.DataUnit.OwnNumber == 1)
            {
                ExtensionsBase.Instance<IEventsQueue>(StaticType.EventsQueue).AddToQueue(StaticType.UI, Message.RequestPage, true, Page.NewResearch, dataSlot.DataUnit.Reference);
                if (DataSlot.DataUnit.Reference.Level >= 5)
                {
                    rateUsHelper.Init(Payer);
                }

                // For example, a first merge into a level 20 unit while the VIP count is 0 queues
                // the VIP page after the research page.
                if (levelsOffer.Contains(DataSlot.DataUnit.Reference.Level) && DataVip != null && DataVip.Count == 0)
                {
                    ExtensionsBase.Instance<IEventsQueue>(StaticType.EventsQueue).AddToQueue(StaticType.UI, Message.RequestPage, false, Page.VIP);
                }

                var eventParameters = new Dictionary<string, object>();
                string eventName = "ship_unlock";
                eventParameters["ship_id"] = dataSlot.DataUnit.ReferenceId;
                eventParameters["ship_rank"] = dataSlot.DataUnit.Reference.Level;
                ExtensionsBase.Instance<IAnalitycs>(StaticType.Analitycs).SendEvent(eventName, eventParameters);

            }


            // The merge effect, sound and MergeUnit message run on every merge, whether or not the
            // unit is new.
            ExtensionsBase.Instance<IEffects>(StaticType.Effects).Play(effectMerge, this.rectTransform.position, Quaternion.identity);
            ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundMerge);
            ExtensionsBase.Reaction(StaticType.UI, Message.MergeUnit, rectTransform);
        }
    }
}
