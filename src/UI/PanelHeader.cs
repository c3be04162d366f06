/*
 * Creates a header item under root once, using a translation key and page. The Header property
 * builds it on the first read when root is set. Start makes that read in play mode and logs an
 * error if no header exists. GetButtonObject returns the header's button.
 */
namespace CyreLor.UI
{
    using CyreLor;
    using UnityEngine;
    using UnityEngine.UI;

    public class PanelHeader : UIBase
    {
        #region Fields
        [SerializeField] private Transform root;
        private ItemHeader header;
        #endregion

        #region Properties
        private ItemHeader Header
        {
            get
            {
                // Later reads return the cached header. The key and page used are the serialized
                // values at the time of the first read.
                if (this.root != null && this.header == null)
                {
                    this.header = ExtensionMethods.Create<ItemHeader>(UIItemType.ItemHeader, this.root, new object[] { this.key, this.page });
                }

                return this.header;
            }
        }

        [SerializeField] private string key       = "window_shop_title";
        [SerializeField] private Page   page      = Page.Main;
        #endregion
        public Button GetButtonObject()
        {
            return this.Header.HeaderButton;
        }
        #region Methods

        #region MonoBehaviour

        private void Start()
        {
            if(!Application.isPlaying) return;
            if(this.Header == null)
            {
                Debug.LogError("Header is null");
            }
        }
        #endregion

        #endregion
    }
}
