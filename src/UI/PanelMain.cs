/*
 * A page panel that is shown or hidden by SetPage messages from the UI hub. It subscribes in Start
 * and unsubscribes in OnDestroy.
 */
namespace CyreLor.UI
{
    using CyreLor;
    using CyreLor.ATTRIBUTES;
    using UnityEngine;

    public class PanelMain : UIBase, ISubscriber
    {
        #region Fields
        [SerializeField] private Page page;
        #endregion

        #region ISubscriber
        public string Description
        {
            get
            {
                return $"Panel Main";
            }
            // The setter ignores assigned values; the description stays fixed.
            set
            {

            }
        }
        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.SetPage:
                    // A panel whose page is Main is never toggled here. Any other panel is active
                    // only when the message's page matches its own.
                    if(this.page != Page.Main)
                        this.gameObject.SetActive(this.page == parameters.Get<Page>(0));
                    break;
            }
        }
        #endregion

        #region Methods
        #region MonoBehaviour

        private void Start()      => ExtensionsBase.AddSubscriber(StaticType.UI, this);    
        private void OnDestroy()  => ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        #endregion
        #endregion
    }
}
