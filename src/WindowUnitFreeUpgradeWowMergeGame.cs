/*
 * Celebrates an upgraded unit. Given a ReferenceUnit as the first show parameter, it fills the
 * name and icon and rebuilds a single earning descriptor under cntCharacterPlacer. Descriptors
 * from the previous show are destroyed first, so only one exists after each show.
 */
using System.Collections.Generic;
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowUnitFreeUpgradeWowMergeGame : Window
    {
        #region Inspector
        
        [SerializeField] private TextMeshProUGUI txtNewUnitName;
        [SerializeField] private Image imgNewUnitIcon;
        [SerializeField] private RectTransform cntCharacterPlacer;

        #endregion

        #region Private fields
    
        private ReferenceUnit newUnit;
    
        private List<IUIItem> charDescriptors;
    
        #endregion

        #region WindowBase overrides
    
        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            
            newUnit = parameters.Get<ReferenceUnit>(0);
            UpdateInfo(newUnit);
        }

        #endregion
    
        #region Private methods
        
        private void UpdateInfo(ReferenceUnit unit)
        {
            // Missing inspector fields are skipped, and an icon that fails to load leaves the
            // previous sprite.
            if (txtNewUnitName != null)
            {
                txtNewUnitName.text = unit.Name.Translate();
            }
            
            if (imgNewUnitIcon != null)
            {
                var spr = ResourcesLoader.Load<Sprite>(unit.GetIcon("slot", "hr"));
                if (spr != null) imgNewUnitIcon.sprite = spr;
            }
            
            UpdateCharacters(unit);
        }
                
        private void UpdateCharacters(ReferenceUnit unit)
        {
            // The first call creates the list; later calls destroy and clear the old views.
            if (charDescriptors == null)
            {
                charDescriptors = new List<IUIItem>();
            }
            else
            {
                ClearDescriptors();
            }
            
            // The value is the current Earning setting, reached through the unit's Data as a
            // DataUnit and back to its Reference.
            charDescriptors.Add(CreateCharacterView("character_earning".Translate(),
                (unit.Data as DataUnit).Reference.Settings[SettingName.Earning].current));
        }
    
        private void ClearDescriptors()
        {
            if (charDescriptors != null)
            {
                foreach (var i in charDescriptors)
                {
                    i.DestroySelf();
                }
            
                charDescriptors.Clear();
            }
        }
    
        private IUIItem CreateCharacterView(string charLabel, float charValue)
        {
            // Label and value are passed to the item factory in that order.
            return UIItemType.ItemEarningView.Create(cntCharacterPlacer, charLabel, charValue);
        }

        #endregion

    }

}
