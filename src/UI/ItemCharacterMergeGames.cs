/*
 * Row that shows a named character value: Initialize sets the translated name, id, slider value,
 * unavailable overlay and caption from the parameters, and skips any element that isn't assigned.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemCharacterMergeGames : UIBase, IUIItem
    {
       
        [SerializeField] private TextMeshProUGUI characterName;
        [SerializeField] private TextMeshProUGUI characterValueCaption;
        [SerializeField] private Slider characterSlider;

        [SerializeField] private RectTransform unavailablePlacer;
        
        private float characterValue;
        private int id = -1;
        public int ID { get => id; set => id = value; }
        public UIItemType ItemType => UIItemType.ItemCharacterView;

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(object[] parameters)
        {
            if (characterName!=null)
            {
                characterName.text = parameters.Get<string>(0).Translate();
            }

            id = parameters.Get<int>(0);

            characterValue = parameters.Get<float>(0);


            if (characterSlider!=null)
            {
                characterSlider.value = characterValue;
            }
            
            if ( unavailablePlacer !=null)
            {
                // The overlay is shown when the bool parameter is true and hidden otherwise.
                unavailablePlacer.gameObject.SetActive(parameters.Get<bool>(0));
            }

            string percent = parameters.Get<string>(1).Translate();

            if (characterValueCaption!=null)
            {
                // The caption is the formatted value followed by the translated second string
                // parameter, so the unit or suffix comes from the caller.
                characterValueCaption.text = characterValue.ToFormatNumber() + percent;
            }
            
        }
        public void Move(int index)
        {
        }
    }
}
