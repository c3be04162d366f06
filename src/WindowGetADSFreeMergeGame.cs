/*
 * Shows a purchase offer. On each show it looks up the purchase data by id and puts its full price
 * in the button caption. The buy button, after a ping-pong scale tween, calls Buy and closes the
 * window.
 */
namespace CyreLor
{
    using CyreLor.UI;
    using TMPro;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class WindowGetADSFreeMergeGame : Window
    {

        [SerializeField] private Button buyButton;
        [SerializeField] private string purchaseId = "mergeship.purchases.adsremove";
        [SerializeField] private TextMeshProUGUI buttonCaption;

        DataPurchase purchase;

        protected override void Awake()
        {
            base.Awake();
            buyButton.onClick.AddListener(TweenBuyButton);
        }


        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);

            purchase = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, purchaseId);

            if (buttonCaption != null)
            {
                buttonCaption.text = purchase.FullPrice;
            }
        }

        private void TweenBuyButton()
        {
            buyButton.transform.TweenScale(buyButtonClick, TweenMode.PingPong);
        }

        void buyButtonClick()
        {
            // Close follows Buy directly; this window reads no result of the purchase.
            purchase.Buy();
            Close();
        }

        protected override void AfterHide(object[] parameters)
        {
            base.AfterHide(parameters);
        }
    } // End Class
}
