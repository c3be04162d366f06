/*
 * Removal target onto which units are dragged to delete them. Through UI messages subscribed in
 * Start, DragUnitStart tweens the scaling area up to full size and DragUnitEnd hides the outline
 * and tweens it down to zero width and height. The EventTrigger callbacks add highlight feedback
 * while dragging. OnDrop resets the visuals and hands this object to the drag-and-drop controller,
 * and OnDropObject clears the dragged unit's slot and plays the removal sound and effect at the
 * button.
 */
using UnityEngine;
using CyreLor.ATTRIBUTES;

namespace CyreLor.UI
{
    public class ButtonRemoveUnitMergeGames : UIBase, IDroppableObject, ISubscriber
    {
        [SerializeField] private UnityEngine.UI.Outline outlineEffect;
        [SerializeField] private RectTransform scalingEffectPlace;

        [Range(0.1f, 5f)]
        [SerializeField] private float growUpWait = 0.35f;

        [Range(0.1f, 5f)]
        [SerializeField] private float growUpTime = 0.2f;

        [Range(0.1f, 5f)]
        [SerializeField] private float hideWait = 0.2f;

        [Range(0.1f, 5f)]
        [SerializeField] private float hideTime = 0.2f;

        [SerializeField][SoundMixerSelector(SoundMixer.UI)] private int soundRemoveUnit = 16;

        [SerializeField][EffectSelector] private int effectRemoveUnit = 16;

        public void DragUnitStart()
        {
            if (scalingEffectPlace != null)
            {
                // Starts after growUpWait and lasts growUpTime; tweening from the current scale
                // lets an interrupted shrink grow back without a jump.
                scalingEffectPlace.transform.Tween(EndTween, TweenParameter.Scale, scalingEffectPlace.transform.localScale, Vector3.one, growUpTime, growUpWait);
            }
        }

        private void EndTween()
        {
        }

        public void DragUnitEnd()
        {
            if (outlineEffect != null)
            {
                outlineEffect.enabled = false;
            }

            if (scalingEffectPlace != null)
            {
                // Only x and y go to 0 while z stays 1, matching the hidden scale set in Start.
                scalingEffectPlace.transform.Tween(EndTween, TweenParameter.Scale, scalingEffectPlace.transform.localScale, new Vector3(0f, 0f, 1f), hideTime, hideWait);
            }
        }
        private void Start()
        {
            StaticType.UI.AddSubscriber(this);

            if (outlineEffect != null)
            {
                outlineEffect.enabled = false;
            }

            if (scalingEffectPlace != null)
            {
                // Hidden until a drag starts.
                scalingEffectPlace.transform.localScale = new Vector3(0f, 0f, 1f);
            }
        }

        private void OnDestroy()
        {
            StaticType.UI.RemoveSubscriber(this);
        }

        // МЕТОДЫ EVENTTRIGGER

        #region
        public void OnBeginDrag()
        {
            // The highlight appears only while the left or right mouse button is held, so moving
            // over the button without dragging changes nothing.
            if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
            {
                if (outlineEffect != null)
                {
                    outlineEffect.enabled = true;
                }

                if (scalingEffectPlace != null)
                {
                    // Enlarges past full size to mark the button as the current drop target;
                    // OnEndDrag returns it to 1.
                    scalingEffectPlace.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                }

            }
        }

        public void OnEndDrag()
        {
            if (outlineEffect != null)
            {
                outlineEffect.enabled = false;
            }

            if (scalingEffectPlace != null)
            {
                scalingEffectPlace.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
        #endregion

        public void OnDrop()
        {
            OnEndDrag();
            DragUnitEnd();

            StaticType.DragAndDropController.Instance<IDragAndDropController>().DropObject(this);
        }

        // РЕАЛИЗАЦИЯ IDroppableObject

        #region 
        public void OnDropObject(IDraggableObject draggableObject)
        {
            if (draggableObject.Type == DraggableObjectType.Unit)
            {
                // Any object of type Unit is assumed to be an ItemUnitMergeGames; any other class
                // would make this cast throw.
                ItemUnitMergeGames itemUnit = (ItemUnitMergeGames)draggableObject;

                itemUnit.DataSlot.SetUnit(null, UnitAction.Removed);

                // включить соответствующие визуальные и звуковые эффекты
                StaticType.Sounds.Instance<ISounds>().Play(soundRemoveUnit);
                StaticType.Effects.Instance<IEffects>().Play(effectRemoveUnit, rectTransform.position, Quaternion.identity);
            }
        }

        /// <summary>
        /// The setter renames the GameObject; the getter prefixes the class tag to what GetName
        /// returns for the rect transform.
        /// </summary>
        public string Description { get => "[ButtonRemoveUnitMergeGames] " + this.rectTransform.GetName(); set => name = value; }
        #endregion

        #region IMessageReceiver implementation



        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.DragUnitStart:
                    // Running tweens are stopped first so a grow and a shrink never act on the
                    // scaling area at the same time.
                    scalingEffectPlace.transform.StopAllTweens();
                    DragUnitStart();
                    break;

                case Message.DragUnitEnd:
                    scalingEffectPlace.transform.StopAllTweens();
                    DragUnitEnd();
                    break;
            }
        }
        #endregion
    }
}
