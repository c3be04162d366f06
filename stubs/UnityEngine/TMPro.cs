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

    public class TMP_InputField : TextInput<TMP_Text>
    {
        protected override void Show(TMP_Text label, string value) => label.text = value;
    }

    public class TMP_Dropdown : OptionsInput<TMP_Text>
    {
        protected override void Show(TMP_Text label, string value) => label.text = value;
    }
}
