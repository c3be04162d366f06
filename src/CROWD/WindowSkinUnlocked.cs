/*
 * Shows which crowd skin was just unlocked. On show it reads a DataUnitCrowd from the first
 * parameter and fills the icon and the translated name from that unit's reference.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowSkinUnlocked : Window
    {
        [SerializeField]
        Image skinIcon;
        [SerializeField]
        TextMeshProUGUI skinName;

        DataUnitCrowd dataUnit;

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);

            dataUnit = parameters.Get<DataUnitCrowd>(0);
            if(dataUnit != null)
            {
                // The icon comes from the reference's Icon path through the window's resource
                // loader. If loading gives null, the sprite already on the Image stays as it is.
                Sprite icon = this.ResourcesLoader.Load<Sprite>(dataUnit.Reference.Icon);
                if(icon != null)
                {
                    skinIcon.sprite = icon;
                }
                if(skinName != null)
                {
                    skinName.text = dataUnit.Reference.Name.Translate();
                }
            }
        }
    }
}
