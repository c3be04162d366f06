/*
 * Offers to upgrade the unit in a slot to its level-up unit, showing both icons and names with an
 * ads price and a gem price. Each button first plays a ping-pong scale tween and passes the
 * purchase handler as its callback. The handler calls LevelUp with the ads flag set or clear. On
 * success the UnitFreeUpgradeWow page is requested with the unit's reference; hiding the window
 * updates the ads price requirement.
 */
using System.Collections.Generic;
using CyreLor;
using CyreLor.UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CyreLor
{
    public class WindowUnitFreeUpgradeMergeGame : Window
    {
        #region Inspector

        [SerializeField] private Image newUnitIcon;
        [SerializeField] private TextMeshProUGUI newUnitName;
        
        [SerializeField] private Image oldUnitIcon;
        [SerializeField] private TextMeshProUGUI oldUnitName;

        [SerializeField] private Button adsButton;
        [SerializeField] private RectTransform priceAdsPlacement;
        [SerializeField] private Button priceButton;
        [SerializeField] private RectTransform pricePlacement;

        #endregion
        
        #region Private fields
    
        /// <summary>
        /// Set from the first AfterShow parameter; the buttons and AfterHide read it, so a show
        /// must come before any click.
        /// </summary>
        private DataSlot dataSlot;
        private Coroutine timerRoutine;
        
        private List<IUIItem> prices;
    
        #endregion
    
        #region Unity callbacks
    
        protected override void Awake()
        {
            base.Awake();
            // Listeners are added once in Awake, not per show, so repeated shows do not stack
            // handlers.
            adsButton.onClick.AddListener(OnTweenADSButton);
            priceButton.onClick.AddListener(TweenPriceButton);
        }
    
        #endregion
    
        #region WindowBase overrides
    
        protected override void AfterHide(object[] parameters)
        {
            base.AfterHide(parameters);
            
            // Both checks skip the requirement update when the window is hidden without ever being
            // shown with a unit.
            if (dataSlot != null && dataSlot.DataUnit != null)
            {
                dataSlot.DataUnit.Reference.AdsPriceLevelUp.Requirement.Update(Payer);
            }
        }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
        
            dataSlot = parameters.Get<DataSlot>(0);
            // The DataSlot and its DataUnit must be non-null here, because UpdateInfo dereferences
            // the unit without checks.
            UpdateInfo(dataSlot.DataUnit);   
        }
    
        #endregion
    
        #region Private methods
        
        private void UpdateInfo(DataUnit dataUnit)
        {
            // Price views from the previous show are destroyed before new ones are made, so
            // exactly two exist after each call.
            if (prices != null) 
            {
                foreach(IUIItem p in prices)
                {
                    p.DestroySelf();
                }

                prices.Clear();
            }
            else
            {
                prices = new List<IUIItem>();
            }

            prices.Add(UIItemType.ItemPriceView.Create(priceAdsPlacement, dataUnit.Reference.AdsPriceLevelUp));
            prices.Add(UIItemType.ItemPriceView.Create(pricePlacement, dataUnit.Reference.InGemsPriceLevelUp));

            oldUnitIcon.sprite = ResourcesLoader.Load<Sprite>(dataUnit.Reference.GetIcon("slot", "hr"));
            oldUnitName.text = dataUnit.Reference.Name.Translate();

            newUnitIcon.sprite = ResourcesLoader.Load<Sprite>(dataUnit.Reference.LevelUpUnit.GetIcon("slot", "hr"));
            newUnitName.text = dataUnit.Reference.LevelUpUnit.Name.Translate();
        }
            
        private void OnTweenADSButton()
        { 
            adsButton.transform.TweenScale(OnAdsButtonClick, TweenMode.PingPong, 1);
        }

        private void OnAdsButtonClick()
        { 
            // True selects the ads path; on failure a translated warning is shown and no page
            // change happens.
            if (!dataSlot.DataUnit.LevelUp(Payer, dataSlot, true))
            {
                Debug.LogErrorFormat("Can't ads level up: {0}", dataSlot.DataUnit.Id);
                Event(Message.ShowWarning, "c_ads_no_video".Translate(), 2);
                return;
            }

            // The reference is passed as the first parameter, which the Wow window reads as a
            // ReferenceUnit.
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.UnitFreeUpgradeWow, dataSlot.DataUnit.Reference);
        }

        private void TweenPriceButton()
        {
            priceButton.transform.TweenScale(OnPriceButtonClick, TweenMode.PingPong, 1);
        }

        private void OnPriceButtonClick()
        {
            // The gem path fails silently apart from the log.
            if (!dataSlot.DataUnit.LevelUp(Payer, dataSlot, false))
            {
                Debug.LogErrorFormat("Can't buy level up: {0}", dataSlot.DataUnit.Id);
                return;
            }
            
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.UnitFreeUpgradeWow, dataSlot.DataUnit.Reference);
        }
        
        #endregion
    }

}
