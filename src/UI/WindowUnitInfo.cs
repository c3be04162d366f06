/*
 * Lists the stats of a unit, or of its primary weapon, whenever EntityUpdated arrives. The key
 * field chooses the source: Unit uses the unit's name and settings, and any other key uses those
 * of its primary weapon. Each refill destroys the previous rows and creates new ones in order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CyreLor.BOTS;

namespace CyreLor.UI
{
    public class WindowUnitInfo : Window
    {
        [SerializeField] private Text title;
        [SerializeField] private Transform root;
        /// <summary>
        /// Setting names that never get a row.
        /// </summary>
        [SerializeField] private List<SettingName> skipSettings;
        private List<IUIItem> items;
        [SerializeField] private SaveKey key = SaveKey.Unit;

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            switch (message)
            {
                case Message.EntityUpdated:
                    ReFill(parameters.Get<IUnitEntity>(0));
                    break;                                   
                default:
                    break;
            }
        }

        private void ReFill(IUnitEntity entity)
        {
            string name = key == SaveKey.Unit ? entity.Name : entity.PrimaryWeapon.Name;
            title.text = name.Translate();

            // The previous rows are destroyed before new ones are built; the list is created on
            // the first fill.
            if (items != null)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    items[i].DestroySelf();
                }
                items.Clear();                
            }
            else
            {
                items = new List<IUIItem>();
            }

            Settings settings = key == SaveKey.Unit ? entity.Settings : entity.PrimaryWeapon.Settings;

            int count = 0;
            for (int i = 0; i < settings.Count; i++)
            {
                // Skips settings listed in skipSettings and settings whose current value is zero.
                if (skipSettings.Contains(settings.List[i].SettingName))
                {
                    continue;
                }

                if (settings.List[i].Value.current == 0)
                {
                    continue;
                }

                // count numbers only the rows actually created, so skipped settings leave no gap:
                // for settings A, B (zero) and C, the rows get 0 and 1, and a unit then adds three
                // fixed rows numbered 2 to 4.
                items.Add(UIItemType.ItemSetting.Create(root, count++, settings.List[i].SettingName, settings.List[i].Value));
            }

            if (key == SaveKey.Unit)
            {
                items.Add(UIItemType.ItemSetting.Create(root, count++, "iFront", "iBig"));
                items.Add(UIItemType.ItemSetting.Create(root, count++, "iSide", "iMedium"));
                items.Add(UIItemType.ItemSetting.Create(root, count++, "iRear", "iSmall"));
            }
        }
    }
}
