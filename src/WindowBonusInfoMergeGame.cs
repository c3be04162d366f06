/*
 * Popup that shows the name and icon of a reward passed as the first show parameter, then passes
 * timeoutSec to Close.
 */
namespace CyreLor
{
    using TMPro;
    using UI;
    using UnityEngine;
    using UnityEngine.UI;

    public class WindowBonusInfoMergeGame : Window
    {
      #region Visual components

        [SerializeField] TextMeshProUGUI txtBonusName = null;
        [SerializeField] Image imgBonusIcon = null;

        #endregion

        #region Variables

        IPrice price;

        [SerializeField] int timeoutSec = 5;

      #endregion

        #region Base Class Realization

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);

            price = parameters.Get<IPrice>(0);

            if(price != null)
            {
                this.UpdateInfo();
            }

            // Close runs even when no price was passed, so the window still goes through its close
            // path.
            Close(timeoutSec);
        }

        private void UpdateInfo()
        {
            if(txtBonusName != null)
            {
                // TextRight takes priority. Only when it is null or empty does the name fall back
                // to the translated amount string for Payer.
                txtBonusName.text = price.TextRight.IsNullOrEmpty() ? price.GetAmountString(Payer).Translate() : price.TextRight.Translate();
            }

            if(imgBonusIcon != null)
            {
                string path;

                // The cast requires the price to be a ReferenceRewardUniversal. Unit rewards use
                // the GetIcon("slot", "hr") variant, and other kinds use the plain Icon.
                if(((ReferenceRewardUniversal)price).ResourceType == ReferenceType.Units)
    			{
    				path = price.GetIcon("slot", "hr");
    			}
    			else
    			{
    				path = price.Icon;
    			}
                var img = ResourcesLoader.Load<Sprite>(path);
                if(img != null)
                {
                    imgBonusIcon.sprite = img;
                }
            }
        }

        #endregion
    }
}
