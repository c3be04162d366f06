using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// A button that opens its page through the UI hub when clicked.
    /// </summary>
    public class UIButtonSetPage : MonoBehaviour
    {
        [SerializeField] private Button button = null;
        [SerializeField] private Page page = Page.None;

        public Button ButtonObject => button;

        public Page Page
        {
            get => page;
            set => page = value;
        }

        private void Awake()
        {
            button.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, page);
        }
    }
}
