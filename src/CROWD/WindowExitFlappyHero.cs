#if UNITY_ADS
#endif
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CyreLor.UI;

namespace CyreLor.CROWD
{
    public class WindowExitFlappyHero : Window
    {
        [SerializeField]
        private Button applyExit;

        [SerializeField]
        private Button cancelButton;

        private void OnTweenExitButton()
        {
            OnExitClick();
        }

        private void OnExitClick()
        {
            Application.Quit();
        }

        protected override void Awake()
        {
            base.Awake();
            if (applyExit != null)
            {
                applyExit.onClick.AddListener(OnTweenExitButton);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();            
        }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            UpdateData();
        }
        

        private void UpdateData()
        {
        }

    }
}
