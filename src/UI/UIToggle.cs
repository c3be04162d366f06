/*
 * Binds a stored boolean to an optional toggle, slider and button, and mirrors it in an image
 * sprite. Start loads the bool named by dataBoolId into the controls, then listens to their
 * changes. Each change reports the configured message to the UI instance, writes the bool back and
 * keeps toggle and slider in step. The slider counts as on only at exactly 1.
 */
using CyreLor;
using UnityEngine;

namespace CyreLor.UI
{
    public class UIToggle : UIBase
    {
        [SerializeField] private UnityEngine.UI.Toggle toggle;

        [SerializeField] private UnityEngine.UI.Button button;
        [SerializeField] private UnityEngine.UI.Slider slider;

        [SerializeField] private string dataBoolId = "bools.settings.sound";

        [SerializeField] private Message message = Message.None;

        [SerializeField] private UnityEngine.UI.Image targetImage;

        [SerializeField] private Sprite onOptionSprite;

        [SerializeField] private Sprite offOptionSprite;

        private DataBool data;

        private void Start()
        {
            

            data = GetData<DataBool> (ReferenceType.Bools, dataBoolId);
            if (data != null)
            {
                // Controls are set before the listeners are added, so loading fires no OnChange
                // and sends no message.
                if (toggle != null) toggle.isOn = data.Value;
                if (slider != null) slider.value = data.Value ? 1:0;
                // The button is wired only when the data exists.
                if (button!= null) button.onClick.AddListener(OnButtonClick);
            }
            if (toggle != null) toggle.onValueChanged.AddListener(OnChange);
            if (slider != null) slider.onValueChanged.AddListener(OnChange);
            

            // The initial sprite follows the toggle, else the slider, else the stored value.
            if (targetImage != null)
            {
                bool isOn = toggle != null ? toggle.isOn : slider != null ? slider.value == 1f : data != null && data.Value;
                if (isOn && onOptionSprite != null)
                {
                    targetImage.sprite = onOptionSprite;
                }
                else if (offOptionSprite != null) targetImage.sprite = offOptionSprite;
            }
        }

        private void OnButtonClick()
        {
            // The button flips one control; its change handler then syncs the other and does the saving.
            if (slider != null) slider.value = slider.value==0 ? 1:0;
            else if (toggle != null) toggle.isOn = !toggle.isOn;
            else OnChange(!data.Value);
        }

        private void OnChange(float value)
        {
            // Compared with exactly 1: a slider at 1 sends and stores true, a slider at 0 sends
            // and stores false.
            if (message != Message.None) ExtensionsBase.Reaction(StaticType.UI, message, value == 1f ? true : false);
            if (data != null) data.Set(value == 1f ? true : false);
            if (targetImage != null)
            {
                if (value == 1) targetImage.sprite = onOptionSprite;
                else if (offOptionSprite != null) targetImage.sprite = offOptionSprite;
            }
            // Setting the other control raises its change handler once more, which repeats the
            // message and save with the same value; setting a value that is unchanged raises no
            // event, so it stops there.
            if (toggle != null && slider != null)
            {
                slider.value = value > 0 ? 1 : 0;
                toggle.isOn = value>0?true:false;
            }
        }

        private void OnChange(bool value)
        {
            if (message != Message.None) ExtensionsBase.Reaction(StaticType.UI, message, value);
            if (data != null) data.Set(value ? true : false);
            if (targetImage != null)
            {
                if (value && onOptionSprite != null)
                {
                    targetImage.sprite = onOptionSprite;
                }
                else if (offOptionSprite != null) targetImage.sprite = offOptionSprite;
            }
            if (toggle != null && slider != null)
            {
                slider.value = value ? 1 : 0;
                toggle.isOn = value;
            }
        }
    }
}
