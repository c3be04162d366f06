/*
 * Displays a reward taken from the first show parameter as an icon loaded by resource path and a
 * translated caption. It then passes showTime to the base Close as its timeout. A SetPage message
 * that names one of this window's pages while the window is already on screen re-runs AfterShow
 * with that message's parameters.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CyreLor;
using CyreLor.UI;

namespace CyreLor.HERO
{
    public class PanelBonusItem : Window
    {
        [SerializeField]
        private Image bonusIcon;
        [SerializeField]
        private TextMeshProUGUI bonusName;
        private IPrice reward;
        [Range(1,59)]
        [SerializeField]
        private int showTime = 2;
        protected override void OnDestroy()
        {
            base.OnDestroy();            
        }
        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            reward = parameters.Get<IPrice>(0);
            UpdateData();
        }
        

        private void UpdateData()
        {
            if (reward != null)
            {
                if (bonusIcon != null)
                {
                    var res = ResourcesLoader.Load<Sprite>(reward.Icon);
                    // If loading fails, the previous sprite stays.
                    if (res != null)
                    {
                        bonusIcon.sprite = res;
                    }
                }
                if (bonusName != null)
                {
                    if (reward.TextRight.IsNullOrEmpty())
                    {
                        // An empty caption is only logged; it is still translated and assigned.
                        Debug.LogError("Text Right for reward in PanelBonusItem is null or empty!");
                    }
                    bonusName.text = reward.TextRight.Translate();

                }
            }
            // The close is issued even when no reward was passed.
            Close(showTime);
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);
            switch (message)
            {
                case Message.SetPage:
                    if (onScreen && pages.Contains(parameters.Get<Page>(0)))
                        AfterShow(parameters);
                    break;
            }
        }

    }
}
