/*
 * Shows one crowd skin as a list row in one of three states: already available, locked behind a
 * requirement with a progress display, or neither. It also has a toggle that makes the skin the
 * current one. UpdateItem or Initialize stores the DataUnitCrowd and calls UpdateData, which sets
 * the containers from Requirement and Available for Payer and then calls ChangeSelectionText.
 * While the toggle is on, that last call writes the skin as current both on the unit and on the
 * shared Units data.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CyreLor.UI;

namespace CyreLor.CROWD
{
    public class ItemSkinInformer : UIBase, IUIItem
    {
        private DataUnitCrowd dataUnit;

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
            // The unit is marked current first, then the shared units data is pointed at it, so
            // both places name the same skin.
            dataUnit.SetCurrent(true);

            ExtensionsBase.GetDatas<DataUnitsCrowd>(ReferenceType.Units).Current = dataUnit;
        }

        /// <summary>
        /// Swaps the select and selected captions to match the toggle. While the toggle is on it
        /// also calls SelectSkin, so every refresh of a toggled-on row applies the selection again.
        /// </summary>
        public void ChangeSelectionText()
        {
            if(selectionToggle.isOn)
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
            // The ID is the GameObject's instance ID, and the setter ignores any assigned value.
            get { return gameObject.GetInstanceID(); }
            set { }
        }

        public void UpdateItem(DataUnitCrowd skinData)
        {
            dataUnit = skinData;

            // A row whose unit is Used starts toggled on and non-interactable, so the player
            // cannot switch off the skin in use.
            selectionToggle.isOn = dataUnit.Used;
            selectionToggle.interactable = !dataUnit.Used;

            UpdateData();
        }

        private void UpdateData()
        {
            if (dataUnit != default)
            {
                // The row is locked only when the requirement check fails and the unit is not
                // already available. An available unit never shows the locked container, even if
                // its requirement fails.
                if (unawailableContainer != default)
                    unawailableContainer.gameObject.SetActive(!dataUnit.Reference.Requirement.Check(Payer) && !dataUnit.Available(Payer));
                if (selectedContainer != default)
                    selectedContainer.gameObject.SetActive(dataUnit.Available(Payer));

                // The progress slider, progress text and task description are filled only for a
                // locked row. Otherwise they keep whatever they showed before.
                if (unawailableContainer.gameObject.activeSelf)
                {
                    if (progressSlider != default)
                        progressSlider.value = (float)dataUnit.Reference.Requirement.Percent(Payer);
                    if (progressText != default)
                        progressText.text = dataUnit.Reference.Requirement.Text(Payer);
                    if (taskCaptionText != default)
                        taskCaptionText.text = dataUnit.Reference.Requirement.Description;
                }

                if (unitTypeCaption != default)
                {
                    // The type caption appears only when the row is neither locked nor available.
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
            // Unlike UpdateItem, this path leaves the toggle's on state and interactability
            // untouched before refreshing.
            dataUnit = parameters.Get<DataUnitCrowd>(0);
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
