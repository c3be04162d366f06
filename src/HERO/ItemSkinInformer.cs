/*
 * Shows one hero skin as a list row in one of three states: available, locked with progress toward
 * its requirement, or neither. It also has a toggle that selects the skin. UpdateItem or
 * Initialize stores the DataUnitHero and runs UpdateData, which derives container visibility from
 * Requirement and Available for Payer and ends in ChangeSelectionText. A toggled-on row makes its
 * unit current on itself and on the shared Units data.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CyreLor.UI;

namespace CyreLor.HERO
{
    public class ItemSkinInformer : UIBase, IUIItem
    {
        private DataUnitHero dataUnit;

        [SerializeField]
        private RectTransform selectedContainer;
        [SerializeField]
        private RectTransform unawailableContainer;

        [SerializeField]
        private TextMeshProUGUI unitTypeCaption;
        [Space]
        [SerializeField]
        private Slider progressSlider;
        [SerializeField]
        private TextMeshProUGUI progressText;
        [SerializeField]
        private TextMeshProUGUI taskCaptionText;

        [SerializeField]
        private Toggle selectionToggle;
        [SerializeField]
        private RectTransform selectCaption;
        [SerializeField]
        private RectTransform selectedCaption;

        void SelectSkin()
        {
            // The unit is set current before the shared units data is pointed at it, so both agree
            // on the chosen skin.
            dataUnit.SetCurrent(true);

            ExtensionsBase.GetDatas<DataUnitsHero>(ReferenceType.Units).Current = dataUnit;
        }

        public void ChangeSelectionText()
        {
            // While on, each call also reruns SelectSkin, so every refresh of the selected row
            // reapplies it as current.
            if (selectionToggle.isOn)
            {
                selectCaption.gameObject.SetActive(false);
                selectedCaption.gameObject.SetActive(true);

                SelectSkin();
                
            }
            else
            {
                selectCaption.gameObject.SetActive(true);
                selectedCaption.gameObject.SetActive(false);
            }
        }

        public int ID
        {
            // The ID comes from the GameObject's instance ID, and assignments are ignored.
            get { return gameObject.GetInstanceID(); }
            set { }
        }

        public void UpdateItem(DataUnitHero skinData)
        {
            dataUnit = skinData;

            // Current drives the toggle here: the current hero skin starts toggled on and cannot
            // be switched off by the player.
            selectionToggle.isOn = dataUnit.Current;
            selectionToggle.interactable = !dataUnit.Current;

            UpdateData();
        }

        private void UpdateData()
        {
            if (dataUnit != default)
            {
                // Locked means the requirement check fails and the unit is also not available.
                // Availability alone decides the selected container.
                if (unawailableContainer != default)
                    unawailableContainer.gameObject.SetActive(!dataUnit.Reference.Requirement.Check(Payer) && !dataUnit.Available(Payer));
                if (selectedContainer != default)
                    selectedContainer.gameObject.SetActive(dataUnit.Available(Payer));

                // Requirement progress, text and description are written only while the locked
                // container is active.
                if (unawailableContainer.gameObject.activeSelf)
                {
                    if ( progressSlider != default)
                        progressSlider.value = (float)dataUnit.Reference.Requirement.Percent(Payer);
                    if (progressText != default)
                        progressText.text = dataUnit.Reference.Requirement.Text(Payer);
                    if(taskCaptionText != default)
                        taskCaptionText.text = dataUnit.Reference.Requirement.Description;
                }

                if (unitTypeCaption != default)
                {
                    // The type caption is shown only for a row that is neither locked nor
                    // available.
                    if (!unawailableContainer.gameObject.activeSelf && !selectedContainer.gameObject.activeSelf)
                    {
                        unitTypeCaption.text = dataUnit.Reference.TypeUnit.Translate();
                        unitTypeCaption.gameObject.SetActive(true);
                    }
                    else unitTypeCaption.gameObject.SetActive(false);
                }

                ChangeSelectionText();
            }
        }

        #region IUIItem

        public UIItemType ItemType { get { return UIItemType.ItemSkinInformer; } }

        public void Initialize(params object[] parameters)
        {
            // Takes the first DataUnitHero from the parameters without changing the toggle state.
            dataUnit = parameters.Get<DataUnitHero>(0);
            UpdateData();
        }

        /// <summary>
        /// Row position is not handled here.
        /// </summary>
        public void Move(int index) { }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        #endregion
    }
}
