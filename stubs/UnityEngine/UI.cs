// Stand-in for UnityEngine.UI, UnityEngine.EventSystems and the Canvas types: UI components keep their state; clicks, toggles and drags come from the host.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    // A root canvas covers the screen (see RectTransform.rect).
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private int m_SortingOrder;
        internal float m_ScaleFactor = 1f;

        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public float scaleFactor { get => m_ScaleFactor; set => m_ScaleFactor = value > 0f ? value : 1f; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_IgnoreParentGroups;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
        UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14,
        Submit = 15, Cancel = 16
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;
        public static EventSystem current { get => s_Current != null ? s_Current : null; set => s_Current = value; }
        internal static void Reset() { s_Current = null; }

        public GameObject currentSelectedGameObject { get; private set; }
        // The newly selected object's select handlers get OnSelect (ExecuteEvents.selectHandler).
        public void SetSelectedGameObject(GameObject selected)
        {
            // Unlike Unity, selecting the object that is already selected is not skipped, and the
            // previously selected object gets no OnDeselect. OnSelect also goes to every
            // ISelectHandler on the object, including disabled behaviours, whereas Unity's event
            // dispatch skips components that are not active and enabled.
            currentSelectedGameObject = selected;
            if (selected == null) return;
            foreach (var handler in selected.GetComponents<ISelectHandler>()) handler.OnSelect(new BaseEventData(this));
        }

        protected override void OnEnable() { if (s_Current == null) s_Current = this; }
        protected override void OnDisable() { if (s_Current == (object)this) s_Current = null; }
    }

    public class BaseEventData
    {
        private bool m_Used;
        /// <summary>
        /// The event system argument is dropped, so no event data here can give it back. Unity's
        /// BaseEventData keeps it, and its currentInputModule and selectedObject read from it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
        public bool used => m_Used;
        public void Use() { m_Used = true; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
        public int pointerId { get; set; } = -1;
        public int clickCount { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
    }

    // Calls its entries' callbacks (persistent calls set in the prefab, or listeners added by code) for each pointer event it receives.
    public class EventTrigger : MonoBehaviour,
        IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler, ISelectHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers { get => m_Delegates; set => m_Delegates = value; }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var e in m_Delegates.ToArray())
                if (e.eventID == id) e.callback?.Invoke(eventData);
        }

        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag, eventData);
        public virtual void OnDrop(PointerEventData eventData) => Execute(EventTriggerType.Drop, eventData);
        public virtual void OnSelect(BaseEventData eventData) => Execute(EventTriggerType.Select, eventData);
    }
}

namespace UnityEngine.UI
{
    // Something the host's `type` command can write into (InputField, TMP_InputField).
    internal interface ITextInput
    {
        void TypeText(string text);
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private int m_FontSize = 14;
        public virtual string text { get => m_Text; set => m_Text = value ?? string.Empty; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        // Interactable, and no CanvasGroup above it switches interaction off (as Unity checks).
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }

        // Selected: the event system's current object; an input field also becomes the one `type` writes into.
        public virtual void Select()
        {
            EventSystem.current?.SetSelectedGameObject(gameObject);
            if (this is ITextInput) Host.s_Focused = this;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public ToggleGroup group { get => m_Group; set => SetToggleGroup(value, true); }
        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMemberValue) m_Group = newGroup;
            if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
            if (newGroup != null && isOn && IsActive()) newGroup.NotifyToggleOn(this);
        }

        // In a group that does not allow all off, the last toggle on stays on.
        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            // Unity applies the group's rule only when the group itself is active and enabled.
            // This stub checks the toggle alone, so a toggle in a disabled group still switches
            // its siblings off and still cannot be switched off as the last one on.
            if (m_Group != null && IsActive() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this, sendCallback);
            }
            if (sendCallback) m_OnValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

        // With switching off not allowed, one toggle is on from the start.
        protected override void Start()
        {
            if (!m_AllowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0) m_Toggles[0].isOn = true;
            base.Start();
        }

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            // Unity throws an ArgumentException here when the toggle is not registered in this
            // group. The stub makes no such check and switches off every registered toggle other
            // than the given one.
            foreach (var t in m_Toggles.ToArray())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
            }
        }

        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);
        public bool AnyTogglesOn() => m_Toggles.Exists(t => t.isOn);
    }

    // A player sets a slider by clicking it and typing the value.
    public class Slider : Selectable, ITextInput
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value); } }
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public virtual float value { get => m_Value; set => Set(value); }

        void ITextInput.TypeText(string text)
        {
            if (float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v)) Set(v);
        }

        // Clamped to the range (rounded with whole numbers); onValueChanged when it changes.
        private void Set(float input)
        {
            float v = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        /// <summary>
        /// Both normalized positions are only stored, starting at (0, 1) and clamped to 0..1. In
        /// Unity they are computed from the content's position in the viewport, and setting them
        /// moves the content, which nothing here does.
        /// </summary>
        private Vector2 m_Normalized = new Vector2(0f, 1f);

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public float horizontalNormalizedPosition { get => m_Normalized.x; set => m_Normalized.x = Mathf.Clamp01(value); }
        public float verticalNormalizedPosition { get => m_Normalized.y; set => m_Normalized.y = Mathf.Clamp01(value); }
    }

    // What InputField and TMP_InputField share: the text, shown on a label of the kind TLabel.
    public abstract class TextInput<TLabel> : Selectable, ITextInput where TLabel : Graphic
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] private TLabel m_TextComponent;
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public TLabel textComponent { get => m_TextComponent; set => m_TextComponent = value; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        protected abstract void Show(TLabel label, string value);

        // Setting the text from code fires onValueChanged when it changes, as in Unity.
        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                if (m_TextComponent != null) Show(m_TextComponent, value);
                m_OnValueChanged.Invoke(value);
            }
        }

        void ITextInput.TypeText(string value)
        {
            if (!IsInteractable()) return;
            m_Text = value ?? string.Empty;
            if (m_TextComponent != null) Show(m_TextComponent, m_Text);
            m_OnValueChanged.Invoke(m_Text);
            m_OnEndEdit.Invoke(m_Text);
        }
    }

    public class InputField : TextInput<Text>
    {
        protected override void Show(Text label, string value) => label.text = value;
    }

    // What Dropdown and TMP_Dropdown share: the options, the chosen one shown on a caption of the kind TLabel.
    public abstract class OptionsInput<TLabel> : Selectable where TLabel : Graphic
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public string text { get => m_Text; set => m_Text = value; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private TLabel m_CaptionText;
        [SerializeField] private TLabel m_ItemText;
        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public TLabel captionText { get => m_CaptionText; set => m_CaptionText = value; }
        public TLabel itemText { get => m_ItemText; set => m_ItemText = value; }
        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        protected abstract void Show(TLabel label, string value);

        // Clamped to the options; onValueChanged when it changes.
        public int value
        {
            get => m_Value;
            set
            {
                int v = m_Options.Count == 0 ? 0 : Mathf.Clamp(value, 0, m_Options.Count - 1);
                if (m_Value == v) return;
                m_Value = v;
                RefreshShownValue();
                m_OnValueChanged.Invoke(v);
            }
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText != null) Show(m_CaptionText, m_Value < m_Options.Count ? m_Options[m_Value].text : string.Empty);
        }

        public void AddOptions(List<string> options) { foreach (var s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }
    }

    public class Dropdown : OptionsInput<Text>
    {
        protected override void Show(Text label, string value) => label.text = value;
    }

    public class Outline : UIBehaviour { }

    // Layout: the settings are kept; no layout pass is computed.
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour { }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        public float spacing { get => m_Spacing; set => m_Spacing = value; }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Spacing = Vector2.zero;
        [SerializeField] private int m_ConstraintCount = 2;
        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
        public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = Math.Max(1, value); }
    }

    public class ContentSizeFitter : UIBehaviour { }

    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private float m_PreferredWidth = -1f;
        [SerializeField] private float m_PreferredHeight = -1f;
        public float preferredWidth { get => m_PreferredWidth; set => m_PreferredWidth = value; }
        public float preferredHeight { get => m_PreferredHeight; set => m_PreferredHeight = value; }
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }

        [SerializeField] private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] private float m_ScaleFactor = 1f;

        public ScaleMode uiScaleMode { get => m_UiScaleMode; set => m_UiScaleMode = value; }

        // The canvas on the same object follows the scale factor, as the scaler drives it in Unity.
        public float scaleFactor
        {
            get => m_ScaleFactor;
            set
            {
                m_ScaleFactor = Math.Max(0.01f, value);
                var canvas = GetComponent<Canvas>();
                // The canvas follows at once and in every scale mode. In Unity the scaler applies
                // its scale factor to the canvas during its own update, and only in Constant Pixel
                // Size mode.
                if (canvas != null) canvas.scaleFactor = m_ScaleFactor;
            }
        }
    }
}
