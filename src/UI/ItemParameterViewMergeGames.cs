/*
 * Shows a captioned parameter value, taking the caption key, the value key and an icon path as the
 * first three string parameters and the id as the first int.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// Элемент представления параметра
    /// </summary>
    public class ItemParameterViewMergeGames : UIBase, IUIItem
    {
        #region Private Members

        [SerializeField]
        TextMeshProUGUI textCaption = default;
        [SerializeField]
        Image icon = default;
        [SerializeField]
        TextMeshProUGUI textValue = default;

        string iconPath = "UI/Textures/Units/ship001.png";
        #endregion Private Members

        #region IUIItem Members

        int id = -1;
        /// <inheritdoc cref="IUIItem.ID"/>
        public int ID { get => id; set => id = value; }

        /// <inheritdoc cref="IUIItem.ItemType"/>
        public UIItemType ItemType => UIItemType.ItemParameterView;

        /// <inheritdoc cref="IUIItem.DestroySelf"/>
        public void DestroySelf()
        {
            Destroy(gameObject);
        }
        /// <inheritdoc cref="IUIItem.Initialize(object[])"/>
        public void Initialize(params object[] parameters)
        {
            if (textCaption != null)
            {
                // Caption and value both go through Translate, so they are passed in as keys.
                textCaption.text = parameters.Get<string>(0).Translate();
            }
            if (textValue != null)
            {
                textValue.text = parameters.Get<string>(1).Translate();
            }
            iconPath = parameters.Get<string>(2);
            // The id is requested as an int at index 0, separate from the string indexes above.
            id = parameters.Get<int>(0);
        }

        public void Move(int index)
        {
        }
        #endregion IUIItem Members
    }
}
