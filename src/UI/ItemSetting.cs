/*
 * A list row showing a setting name and its value, placed vertically by index. Initialize picks
 * one of two forms. When the first string argument is empty, it formats a SettingName with a
 * Clamper; otherwise it shows that string translated as the key, with the second string as the raw
 * value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemSetting : UIBase, IUIItem
    {
        [SerializeField] private int id;
        [SerializeField] private Text key;
        [SerializeField] private Text value;

        #region IItems
        public int ID
        {
            get => id;
            set => id = value;
        }
        #endregion

        #region IUIItem        
        public UIItemType ItemType
        {
            get => UIItemType.ItemSetting;
        }

        public void Initialize(params object[] parameters)
        {
            string k = parameters.Get<string>(0);
            if (k.IsNullOrEmpty())
            {
                Init(
                    parameters.Get<int>(0),
                    parameters.Get<SettingName>(0),
                    parameters.Get<Clamper>(0)
                );
            }
            else
            {
                Init(
                    parameters.Get<int>(0),
                    k,
                    parameters.Get<string>(1)
                );
            }
        }

        /// <summary>
        /// Rows stack downward: index 3 with a Height of 40 lands at y = -120.
        /// </summary>
        public void Move(int index)
        {
            Vector3 v = Vector3.zero;
            v.y = -index * Height;
            rectTransform.anchoredPosition = v;
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        void Init(int index, string key, string value)
        {
            Move(index);
            this.key.text = key.Translate();
            this.value.text = value;
        }

        void Init(int index, SettingName key, Clamper value)
        {
            Move(index);
            // The translation key is the setting name prefixed with "i", and the Clamper formats
            // the value for that setting.
            this.key.text = $"i{key}".Translate();
            this.value.text = value.ToString(key);
        }
        #endregion
    }
}
