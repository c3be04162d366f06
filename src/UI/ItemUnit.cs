/*
 * A horizontal list tile showing a unit's translated name and an icon loaded from Textures/Units
 * by sprite name. Tiles are placed left to right at index times width plus a 12-unit gap.
 * Initialize reads the index, then two strings: the name first and the sprite second.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemUnit : UIBase, IUIItem
    {
        [SerializeField] private int id;
        [SerializeField] private Text title;
        [SerializeField] private Image icon;

        #region IUIItem
        public int ID { get => id; set => id = value; }

        public UIItemType ItemType
        {
            get => UIItemType.ItemUnit;
        }

        public void Initialize(params object[] parameters)
        {
            Init(
                parameters.Get<int>(0),
                parameters.Get<string>(0),
                parameters.Get<string>(1)
            );
        }

        public void Move(int index)
        {
            Vector3 v = Vector3.zero;
            v.x = index * (Width + 12);
            rectTransform.anchoredPosition = v;
        }
        
        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        void Init(int index, string name, string sprite)
        {
            Move(index);
            title.text = name.Translate();
            icon.sprite = ResourcesLoader.Load<Sprite>($"Textures/Units/{sprite}");
        }
        #endregion
    }
}
