/*
 * Shows a translated header title and, if a target page is given, a button that switches the UI to
 * that page; with no page the button is hidden.
 */
using CyreLor;
using TMPro;
using UnityEngine;

namespace CyreLor.UI
{
    /// <summary>
    /// UI элемент заголовка
    /// </summary>
    public class ItemHeader : UIBase, IUIItem
    {
        #region public Members

        /// <inheritdoc cref="IUIItem.ID"/>
        public int ID { get; set; }

        /// <inheritdoc cref="IUIItem.ItemType"/>>
        public UIItemType ItemType => UIItemType.ItemHeader;

        /// <summary>
        /// Кнопка данного заголовка
        /// </summary>
        public UnityEngine.UI.Button HeaderButton => button.ButtonObject;

        #endregion public Members

        #region private Members

        [SerializeField]
        UIButtonSetPage button = default; // кнопка заголовка если требуется изменить страницу в UI
        [SerializeField]
        TextMeshProUGUI text = default;   //текст заголовка
        #endregion private Members

        #region Public Methods
        public void DestroySelf()
        {
            Destroy(gameObject);
        }
        #endregion Public Methods

        #region IUIItem Members
        public void Initialize(params object[] parameters)
        {
            // The first string parameter is a translation key that is passed through Translate
            // before display.
            text.text = parameters.Get<string>(0).Translate();
            Page targetPage = parameters.Get<Page>(0);
            // Page.None means no navigation, so the button is hidden instead of being pointed at a
            // page.
            if (targetPage != Page.None)
            {
                button.Page = targetPage;
            }
            else
            {
                button.gameObject.SetActive(false);
            }
        }
        public void Move(int index)
        {

        }
        #endregion IUIItem
    }
}
