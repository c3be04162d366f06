/*
 * Window that announces a newly researched unit. It shows the unit's translated name and icon, the
 * hidden-style icon of the following unit when one exists, and a single earning line built as a UI
 * item. Each show rebuilds the earning line and destroys the items from the previous show.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowNewResearchMergeGame : UI.Window
    {
        [SerializeField] private TextMeshProUGUI txtNewUnitName;
        [SerializeField] private Image imgNewUnitIcon;
        [SerializeField] private Image imgNexUnitHiddenIcon;

        [SerializeField] private RectTransform cntCharacterPlacer;

        private ReferenceUnit newUnit;

        private List<IUIItem> charDescriptors;

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            newUnit = parameters.Get<ReferenceUnit>(0);
            UpdateInfo(newUnit);
        }

        private void UpdateInfo(ReferenceUnit unit)
        {
            // Each inspector reference is optional; a missing one only skips that part of the
            // view.
            if (txtNewUnitName != null)
            {
                txtNewUnitName.text = unit.Name.Translate();
            }

            if (this.imgNewUnitIcon != null)
            {
                var spriteIcon = ResourcesLoader.Load<Sprite>(unit.GetIcon("slot", "hr"));
                if (spriteIcon != null)
                {
                    this.imgNewUnitIcon.sprite = spriteIcon;
                }
            }
            if (this.imgNexUnitHiddenIcon != null)
            {
                bool nextActive = false;
                if (unit.NextUnit != null)
                {
                    nextActive = true;
                    var spriteIcon = ResourcesLoader.Load<Sprite>(unit.NextUnit.GetIcon("hidden", string.Empty));
                    if (spriteIcon != null)
                    {
                        this.imgNexUnitHiddenIcon.sprite = spriteIcon;
                    }
                }
                else
                {
                    nextActive = false;
                }

                // The parent object of the hidden icon is toggled, so the whole next-unit block
                // disappears when the unit has no NextUnit.
                imgNexUnitHiddenIcon.transform.parent.gameObject.SetActive(nextActive);
            }

            this.UpdateCharacters(unit);
        }

        private void UpdateCharacters(ReferenceUnit unit)
        {
            // The list is created on first use and emptied on later shows, so descriptors do not
            // pile up across shows.
            if (charDescriptors == null)
            {
                charDescriptors = new List<IUIItem>();
            }
            else
            {
                this.ClearDescriptors();
            }

            // The earning value comes from the current Earning setting of the data's reference,
            // and the cast assumes unit.Data is a DataUnit.
            this.charDescriptors.Add(this.CreateCharacterView("character_earning".Translate(), ((DataUnit)unit.Data).Reference.Settings[SettingName.Earning].current));
        }

        private void ClearDescriptors()
        {
            if (charDescriptors != null)
            {
                foreach(var desc in charDescriptors)
                {
                    desc.DestroySelf();
                }
                charDescriptors.Clear();
            }
        }

        private IUIItem CreateCharacterView(string charLabel, float charValue, bool isUnactive = false)
        {
            // The created item also receives a slash followed by the translated label_sec text as
            // its last argument.
            var descRef = ExtensionMethods.Create(UIItemType.ItemEarningView, this.cntCharacterPlacer, charLabel, charValue, isUnactive, "/" + "label_sec".Translate());
            return descRef;
        }

        private void OnDisable()
        {
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
