/*
 * Store window that, each time it is shown, shows the auto button only for the Order page and the
 * cancel button only for other pages, then wires both click handlers. Both listeners are removed
 * when it is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class WindowStore : Window
    {
        [SerializeField] private Button autoButton;
        [SerializeField] private Button cancelButton;

        protected override void AfterShow(object[] parameters)
        {
            var page = parameters.Get<Page>(0);
            if(autoButton!=null)autoButton.gameObject.SetActive(page == Page.Order);
            if(cancelButton!=null)cancelButton.gameObject.SetActive(page!=Page.Order);
            Subscribe();
            // Buttons and listeners are set up before the base AfterShow runs.
            base.AfterShow(parameters);
        }

        protected override void OnDestroy()
        {
            UnSubscribe();
            base.OnDestroy();
        }

        private void UnSubscribe()
        {
            if (autoButton != null) autoButton.onClick.RemoveListener(OnAutoButtonClick);
            if (cancelButton != null) cancelButton.onClick.RemoveListener(OnCancelClick);
        }

        private void Subscribe()
        {
            if (autoButton != null) 
            {
                // Removing before adding keeps a single listener when the window is shown
                // repeatedly.
                autoButton.onClick.RemoveListener(OnAutoButtonClick);
                autoButton.onClick.AddListener(OnAutoButtonClick);
            }

            if (cancelButton != null)
            {
                cancelButton.onClick.RemoveListener(OnCancelClick);
                cancelButton.onClick.AddListener(OnCancelClick);
            }
        }

        private void OnCancelClick()
        {
        }

        private void OnAutoButtonClick()
        {
        }
    }
    
}
