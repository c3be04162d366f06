/*
 * Lets the player edit the stored login name. Showing fills the input with the current value, and
 * each text change enables the continue button only for a new, non-empty name. Continue stores the
 * name and navigates away. Both buttons act through a ping-pong scale tween callback.
 */
namespace CyreLor
{
    using CyreLor.UI;
    using TMPro;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class WindowEditUsernameMergeGame : Window
    {
        [SerializeField] private TMP_InputField inputField;
        [SerializeField] private string dataStringLoginId = "strings.login";
        [Space, SerializeField] private Button exitButton;
        [SerializeField] private Button continueButton;

        [SerializeField] private TMP_FontAsset enabledButtonFont;
        [SerializeField] private TMP_FontAsset disabledButtonFont;

        [SerializeField] private TextMeshProUGUI buttonCaption;
        [SerializeField] private Page returnToPage;
        /// <summary>
        /// Read from show parameter index 1; Page.None means there is no forced target.
        /// </summary>
        Page forcedReturnPage;

        DataString dataStringLogin;

        private void OnTweenExitButton()
        {
            if (exitButton != null)
                exitButton.transform.TweenScale(OnExitButton, TweenMode.PingPong);
        }

        void OnExitButton()
        {
            // Exit prefers the forced page and otherwise uses returnToPage, without the Career
            // fallback that continue has.
            Event(Message.SetPage, forcedReturnPage != Page.None ? forcedReturnPage : returnToPage);
        }

        protected override void Awake()
        {
            base.Awake();

            if (continueButton != null)
            {
                continueButton.onClick.AddListener(TweenContinueButton);
            }

            if (exitButton != null)
            {
                exitButton.onClick.AddListener(OnTweenExitButton);
            }
        }

        public void ClearSpaces()
        {
            // Trim(' ') strips only space characters from both ends; tabs and other whitespace
            // stay.
            if (inputField != null)
                inputField.text = inputField.text.Trim(' ');
        }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            // The login data is looked up once and reused on later shows.
            if (dataStringLogin == null)
            {
                dataStringLogin = ExtensionsBase.GetData<DataString>(ReferenceType.Strings, dataStringLoginId);
            }
            forcedReturnPage = parameters.Get<Page>(1);
            inputField.text = dataStringLogin.Value;
        }

        public void OnTextChanged(string arg0)
        {
            // Enabled only when the text is non-empty and differs from the stored login;
            // re-entering the current name keeps continue disabled and shows the disabled font.
            if (inputField.text != dataStringLogin.Value && !inputField.text.IsNullOrEmpty())
            {
                continueButton.interactable = true;
                buttonCaption.font = enabledButtonFont;
            }
            else
            {
                continueButton.interactable = false;
                buttonCaption.font = disabledButtonFont;
            }
        }

        private void TweenContinueButton()
        {
            continueButton.transform.TweenScale(ContinueButtonClick, TweenMode.PingPong);
        }

        void ContinueButtonClick()
        {
            UnityEngine.Debug.LogError("Changed name to " + inputField.text);
            // The name is saved before navigating; the target is the forced page, else
            // returnToPage, else Career.
            dataStringLogin.Set(inputField.text);

            if (forcedReturnPage != Page.None)
            {
                Event(Message.SetPage, forcedReturnPage);
                return;
            }

            if (returnToPage != Page.None)
            {
                Event(Message.SetPage, returnToPage);
            }
            else
            {
                Event(Message.SetPage, Page.Career);
            }
        }
    } // End Class
}
