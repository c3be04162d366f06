/*
 * Shows a new-season offer. AfterShow takes a DataPurchase from parameter 0 and sets the season
 * icon from its reference. The try button plays a scale tween, then closes the window with -1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowNewSeason : CyreLor.UI.Window
    {
        [SerializeField]
        private Image seasonIcon;
        [SerializeField]
        private Button tryButton;
        DataPurchase purchase;

        void OnTweenTryButton()
        {
            this.tryButton.transform.TweenScale(OnTryClick);
        }

        void OnTryClick()
        {
            Debug.LogError("Try button of New Season Not Implemented");
            this.Close(-1);
        }

        protected override void Awake()
        {
            base.Awake();

            if (tryButton != null)
            {
                this.tryButton.onClick.AddListener(OnTweenTryButton);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            this.purchase = parameters.Get<DataPurchase>(0);

            UpdateData();
        }

        void UpdateData()
        {
            // Without a purchase or an icon image nothing changes, and a sprite that fails to load
            // also leaves the previous one in place.
            if (this.purchase != null && this.seasonIcon != null)
            {
                var sprite = ResourcesLoader.Load<Sprite>(this.purchase.Reference.Icon);
                if (sprite != null)
                {
                    seasonIcon.sprite = sprite;
                }
            }
        }

    }
}
