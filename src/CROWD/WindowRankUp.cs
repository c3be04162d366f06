/*
 * Presents a rank-up window. AfterShow takes the rank from parameter 0, and UpdateData loads the
 * rank icon plus the icon and amount of its first reward item. Sprites are loaded from the path
 * stored in the rank or reward. An image keeps its current sprite when the load returns null, and
 * reward visuals stay unchanged when the rank has no reward items.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowRankUp : Window
    {
        [SerializeField]
        private Image rankIcon;

        [SerializeField]
        private Image rewardIcon;

        [SerializeField]
        private TextMeshProUGUI rewardAmountText;

        [SerializeField]
        private RectTransform rewardPlacer;

        private IRank rank;

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            rank = parameters.Get<IRank>(0);
            UpdateData();
        }

        private void UpdateData()
        {
            Sprite sprite = null;
            // Unity's bool conversion treats an unassigned or destroyed image as false.
            if (rankIcon)
            {
                sprite = ResourcesLoader.Load<Sprite>(rank.Icon);
                if(sprite != null)
                {
                    rankIcon.sprite = sprite;
                }
            }

            if (rewardIcon && rank.Rewards.Items.Count > 0)
            {
                sprite = ResourcesLoader.Load<Sprite>(((IPrice)rank.Rewards.Items[0]).Icon);
                if (sprite != null)
                {
                    rewardIcon.sprite = sprite;
                }
                if (rewardAmountText)
                {
                    // Only the first reward item is shown, with a plus prefix; an amount string of
                    // 50 becomes +50.
                    rewardAmountText.text = "+" + ((IPrice)rank.Rewards.Items[0]).GetAmountString(Payer);
                }
            }
        }
    }
}
