/*
 * Forwards every slider value change to the UI instance as the configured message, ZoomPercent by
 * default, passing the value as a float.
 */
using CyreLor;
using UnityEngine;

namespace CyreLor.UI
{
    public class UISlider : UIBase
    {

        [SerializeField] private UnityEngine.UI.Slider slider;
        [SerializeField] private Message message = Message.ZoomPercent;

        private void Awake()
        {
            slider.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnValueChanged(float value)
        {
            ExtensionsBase.Reaction(StaticType.UI, message, value);
        }
    }
}
