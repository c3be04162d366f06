/*
 * Runs the main tutorial: it highlights a target, animates a hand hint and advances steps when
 * matching UI messages arrive. In play mode Start runs InitRoutine. InitRoutine waits one frame,
 * finds the track and slots panels under the root, and loads the slots and tutorial data. If the
 * tutorial is not completed, it subscribes to tutorial changes and UI messages; otherwise it hides
 * the overlay. Each tutorial change runs UpdateTutorial one frame later through WaitForFrame.
 * UpdateTutorial places the highlight and hand on the current step's target and picks the hand
 * animation. GetUnit finds units through the slots panel's Dictionary.
 */
namespace CyreLor.UI
{
    using System.Collections;
    using System.Collections.Generic;
    using CyreLor;
    using CyreLor.ATTRIBUTES;
    using UnityEngine;
    using UnityEngine.UI;

    public class PanelTutorial : UIBase, ISubscriber
    {
        #region Fields
        [SerializeField] private Image  image;
        [SerializeField] private Image  hand;
        [SerializeField] private string tutorialId = "tutorials.main";
        /// <summary>
        /// Effect id, chosen in the inspector. OnEndTweenHand, the callback given to the hand
        /// tweens, plays it at the hand's position.
        /// </summary>
        [SerializeField, EffectSelector] private int effectTutorialAttention = 1;
        private PanelTrack              panelTrack;
        private PanelSlots              panelSlots;
        private DataSlots               dataSlots;
        private DataTutorial            dataTutorial;
        #endregion

        #region ISubscriber
        public virtual string Description
        {
            get
            {
                return $"[{nameof(PanelTutorial)}] {this.name}";
            }
            set
            {
                this.name = value;
            }
        }
        public virtual void Reaction(Message message, params object[] parameters)
        {
            // Messages are ignored once the tutorial is completed. Otherwise any message equal to
            // the current step's Message counts as progress through IncrementAmount.
            if(this.dataTutorial.IsCompleted) return;
            switch (message)
            {
                default:
                    if(message == this.dataTutorial.CurrentStep.Message)
                    {
                        this.dataTutorial.IncrementAmount();
                    }
                    break;
            }
        }
        #endregion

        #region Methods

        #region MonoBehaviour
        private void Start()
        {
            if(Application.isPlaying) this.StartCoroutine(this.InitRoutine());
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            if(this.dataTutorial != null) this.dataTutorial.OnChangedItem -= this.OnUpdateTutorial;
            // Stops any hand tweens that UpdateTutorial started.
            this.hand.transform.StopAllTweens();
        }

        #endregion
        private IEnumerator InitRoutine()
        {
            // Resumes on the next frame, after the other scene objects' Start calls, so PanelSlots
            // has already built its slot items.
            yield return null;

            this.panelTrack   = this.transform.root.GetComponentInChildren<PanelTrack>();
            this.panelSlots   = this.transform.root.GetComponentInChildren<PanelSlots>();
            this.dataSlots    = ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots);
            this.dataTutorial = ExtensionsBase.GetData<DataTutorial>(ReferenceType.Tutorials, this.tutorialId);
            // If there are more than five slots, the tutorial is marked completed.
            if(this.dataTutorial != null && this.dataSlots.Items.Count > 5)  this.dataTutorial.IsCompleted = true;
            if(this.dataTutorial != null && !this.dataTutorial.IsCompleted)
            {
                this.dataTutorial.OnChangedItem += this.OnUpdateTutorial;
                this.OnUpdateTutorial();
                // Moving to last sibling draws the overlay above the sibling UI.
                this.transform.SetAsLastSibling();
                ExtensionsBase.AddSubscriber(StaticType.UI, this);
            }
            else
            {
                this.image.gameObject.SetActive(false);
                this.hand.gameObject.SetActive(false);
            }
        }
        private void OnEndTweenHand()
        {
            ExtensionsBase.Instance<IEffects>(StaticType.Effects).Play(this.effectTutorialAttention, this.hand.transform.position, Quaternion.identity);
        }
        private void OnUpdateTutorial()
        {
            // UpdateTutorial is deferred by one frame through WaitForFrame instead of running
            // inside the change event.
            this.StartCoroutine(this.WaitForFrame());
        }

        private void UpdateTutorial()
        {
            if(this.dataTutorial.IsCompleted)
            {
                this.image.gameObject.SetActive(false);
                this.hand.gameObject.SetActive(false);
                this.hand.transform.StopAllTweens();
                return;
            }
            var step = this.dataTutorial.CurrentStep;
            if(step == null) return;

            // Steps flagged GetCase generate a case before the target is looked up.
            if(step.GetCase)
            {
                ExtensionsBase.Instance<ICaseGenerator>(StaticType.CaseGenerator).Generate();
            }
            this.image.gameObject.SetActive(true);
            // The target is the first Busy unit for FindUnit steps and the first Hidden unit for
            // FindBox steps. For other steps it is the child of the UI root named by the step's
            // Item.
            var target = step.FindUnit ? this.GetUnit(UnitState.Busy) : step.FindBox ? this.GetUnit(UnitState.Hidden) :  this.UI.Root.Find(step.Item);
            if(target == null)
            {
                Debug.LogErrorFormat("Tutorial object {0} is null!!!", step.Item);
                return;
            }

            this.image.transform.position = target.position;
            // The highlight is scaled by the step's Scale.
            this.image.transform.localScale = Vector3.one * step.Scale;
            this.hand.gameObject.SetActive(step.ShowHand);
            this.hand.transform.position = target.position;

            // Each shown step sends a "tutorial" analytics event with the step's id and order.
            var analitics = new Dictionary<string, object>();
            analitics["step"] = step.Id;
            analitics["step_number"] = step.Order;
            ExtensionsBase.Instance<IAnalitycs>(StaticType.Analitycs).SendEvent("tutorial", analitics);
            this.hand.transform.StopAllTweens();

            // A Scale of 0 hides the hand by setting its scale to zero.
            if(step.Scale == 0) 
            {
                this.hand.transform.StopAllTweens();
                this.hand.transform.localScale = Vector3.zero;
            }
            else if(step.Merge)
            {
                // Merge steps move the hand from the first to the second Normal unit. Both
                // positions are converted into this panel's local space first.
                var unit2 = this.GetUnit(UnitState.Normal, 0).position;
                var pos1 = this.transform.InverseTransformPoint(unit2);
                var pos2 = this.transform.InverseTransformPoint(this.GetUnit(UnitState.Normal, 1).position);
                Debug.LogFormat("Start: {0}, End: {1}", pos1, pos2);
                this.hand.transform.localScale = Vector3.one;
                this.hand.transform.position = unit2;
                this.hand.transform.TweenPosition(this.OnEndTweenHand, pos1, pos2, 1.1f, TweenMode.OneWay, -1, 0.4f);
            }
            else if(step.PutIntoWay)
            {
                // PutIntoWay steps move the hand from the first Normal unit to the track panel's
                // child named TutorialArrow.
                var unit2 = this.GetUnit(UnitState.Normal, 0).position;
                var pos1 = this.transform.InverseTransformPoint(unit2);
                var pos2 = this.transform.InverseTransformPoint(this.panelTrack.transform.Find("TutorialArrow").position);
                this.hand.transform.localScale = Vector3.one;
                this.hand.transform.position = unit2;
                this.hand.transform.TweenPosition(this.OnEndTweenHand, pos1, pos2, 1.1f, TweenMode.OneWay, -1, 0.4f);
            }
            else
            {
                // Any other step pulses the hand between scale 1 and 1.2 over 0.5 s in ping-pong
                // mode.
                this.hand.transform.localScale = Vector3.one;
                this.hand.transform.TweenScale(this.OnEndTweenHand, Vector3.one, Vector3.one * 1.2f, 0.5f, TweenMode.PingPong, -1);
            }
        }
        private IEnumerator WaitForFrame()
        {
            yield return null;
            this.UpdateTutorial();
        }
        /// <summary>
        /// Returns the transform of the index-th (zero-based) slot whose unit is set and has the
        /// given state, looked up through panelSlots.Dictionary. Returns null when fewer slots
        /// match. Example: index 1, with Normal units in slots 0, 2 and 3, returns slot 2's item.
        /// </summary>
        private Transform GetUnit(UnitState state, int index = 0)
        {
            var count = 0;
            foreach(DataSlot slot in dataSlots.Items)
            {
                if(slot.UnitId.IsNullOrEmpty()) continue;                               
                if(slot.State != state) continue;
                if(index == count)
                {
                    return this.panelSlots.Dictionary[slot].transform;
                }
                count++;
            }
            return null;
        }
        #endregion
    }
}
