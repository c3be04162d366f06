/*
 * Serializable view that writes dictionary values into text fields and, once Attach has wired its
 * button, plays a scale tween on click and then invokes OnClick if it is set.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    [System.Serializable]
    public class DataView
    {
        [SerializeField] private List<TextMeshProUGUI> dataTexts;
        [SerializeField] private Button button;

        public System.Action OnClick { get; set; }

        public void Attach()
        {
            button.onClick.AddListener(OnClickMethod);
        }

        public void Set(Dictionary<string, object> values)
        {
            var indx = 0;
            // Values fill the texts in the dictionary's enumeration order, so dataTexts needs at
            // least as many entries as there are values.
            foreach(var value in values)
            {
                dataTexts[indx].text = value.Value.ToString();
                indx++;
            }
        }

        private void OnClickMethod()
        {
            button.transform.TweenScale(AfterTween);
        }

        private void AfterTween()
        {
            if (OnClick != null)
            {
                OnClick();
            }
        }
    }
}
