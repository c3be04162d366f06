/*
 * Shows the current grade of a permanent bonus passed as the first show parameter: its description
 * text and its icon.
 */
using CyreLor;
using CyreLor.UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CyreLor
{

    public class WindowUpgradeCongratulateMergeGame : Window
    {
        #region Inspector

        [SerializeField] private TextMeshProUGUI txtUpgradeDescription;
        [SerializeField] private Image imgUpgradeIcon;

        #endregion
    
        #region Private fields

        private DataPermanentBonus bonus;
    
        private ReferenceBonusGrade bonusGrade;

        #endregion

        #region WindowBase overrides
    
        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
        
            // The bonus must be non-null, because CurrentGrade is read without a check.
            bonus = parameters.Get<DataPermanentBonus>(0);
        
            bonusGrade = bonus.CurrentGrade;

            // With no current grade, the fields keep whatever an earlier show set.
            if (bonusGrade != null)
            {
                UpdateInfo(bonusGrade);
            }
        }

        #endregion
    
        #region Private methods

        private void UpdateInfo(ReferenceBonusGrade curBonus)
        {
            if (txtUpgradeDescription != null)
            {
                txtUpgradeDescription.text = curBonus.Description;
            }
            
            // Each field is optional; a failed icon load keeps the existing sprite, and the
            // description is shown as stored, without Translate.
            if (imgUpgradeIcon != null)
            {
                var icon = ResourcesLoader.Load<Sprite>(curBonus.Icon);
                if (icon != null) imgUpgradeIcon.sprite = icon;
            }
        }

        #endregion
    }

}
