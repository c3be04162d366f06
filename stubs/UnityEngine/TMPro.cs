// Stand-in for TextMesh Pro: TMP_Text/TextMeshProUGUI keep text and style, TMP_InputField and TMP_Dropdown keep their values, fonts are placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected float m_fontSize = 36f;

        public virtual string text { get => m_text; set => m_text = value ?? string.Empty; }
        public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable, ITextInput
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public TMP_Text textComponent { get => m_TextComponent; set => m_TextComponent = value; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        // Setting the text from code fires onValueChanged when it changes, as in Unity.
        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                if (m_TextComponent != null) m_TextComponent.text = value;
                m_OnValueChanged.Invoke(value);
            }
        }

        void ITextInput.TypeText(string value)
        {
            if (!IsInteractable()) return;
            m_Text = value ?? string.Empty;
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
            m_OnValueChanged.Invoke(m_Text);
            m_OnEndEdit.Invoke(m_Text);
        }
    }

    public class TMP_Dropdown : Selectable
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

        [SerializeField] private TMP_Text m_CaptionText;
        [SerializeField] private TMP_Text m_ItemText;
        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public TMP_Text captionText { get => m_CaptionText; set => m_CaptionText = value; }
        public TMP_Text itemText { get => m_ItemText; set => m_ItemText = value; }
        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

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
            if (m_CaptionText != null) m_CaptionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : string.Empty;
        }

        public void AddOptions(List<string> options) { foreach (var s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }
    }
}
