/*
 * A result-table row for a PlayerCrowd, showing the reward amount, count, nickname, place or death
 * marker, a local-player highlight and the team colour. It does not subscribe to player changes.
 * It redraws only when Initialize or UpdateData(PlayerCrowd) is called.
 */
using CyreLor.HERO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemTopRating : UIBase, IUIItem
    {
        [SerializeField]
        private Image rewardIcon;
        [SerializeField]
        private Image teamColoredImage;
        [SerializeField]
        private TextMeshProUGUI rewardAmountText;
        [SerializeField]
        private RectTransform rewardPlacer;

        [SerializeField]
        private Image skinsIcon;
        [SerializeField]
        private TextMeshProUGUI skinsAmountText;

        [SerializeField]
        private TextMeshProUGUI nicknameText;

        [SerializeField]
        private TextMeshProUGUI positionTopText;
        [SerializeField]
        private RectTransform positionTopPlacer;

        [SerializeField]
        private RectTransform deathIconPlacer;

        [SerializeField]
        private RectTransform ownSelectionBG;

        private PlayerCrowd playerCrowd;

        public int ID
        {
            get { return gameObject.GetInstanceID(); }
            set { }
        }

        public void UpdateData(PlayerCrowd newData)
        {
            playerCrowd = newData;

            UpdateData();
        }

        private void UpdateData()
        {
            if (playerCrowd != default)
            {
                // A missing reward is logged as an error, but the row is still drawn with the
                // reward placer hidden and the amount text left as it was.
                if (playerCrowd.Reward == default)
                {
                    Debug.LogError("EMPTY Reward for " + playerCrowd.Nick);
                }

                if(rewardPlacer != default)
                {
                    rewardPlacer.gameObject.SetActive(playerCrowd.Reward != default);
                }
                if (rewardAmountText != default)
                {
                    if (playerCrowd.Reward != default)
                        rewardAmountText.text = "x" + playerCrowd.Reward.GetAmountString(Payer);
                }
                if (skinsAmountText != default)
                {
                    skinsAmountText.text = playerCrowd.Count.ToString();

                    // The local player's count is white. Other players use the colour parsed from
                    // the hex string, falling back to cyan if parsing fails.
                    Color color = Color.white;
                    if (playerCrowd.Controller.IsMine)
                        color = Color.white;
                    else
                        if (ColorUtility.TryParseHtmlString("#1EEBFF", out color) == false)
                        color = Color.cyan;
                    
                    // skinsIcon is tinted inside the count block, so it is recoloured only when
                    // skinsAmountText is assigned.
                    skinsIcon.color = color;
                    skinsAmountText.color = color;
                }
                if (nicknameText != default)
                {
                    nicknameText.text = playerCrowd.Nick;
                }
                if (positionTopText != default)
                {
                    positionTopText.text = playerCrowd.Position.ToString();

                    // Places 1, 2 and 3 each get their own parsed hex colour, with a cyan
                    // fallback. Any other place, for example 4, stays white.
                    Color color = Color.white;
                    if (playerCrowd.Position == 1)
                    {
                        if (ColorUtility.TryParseHtmlString("#EBBE14", out color) == false)
                            color = Color.cyan;
                    }
                    else if (playerCrowd.Position == 2)
                    {
                        if (ColorUtility.TryParseHtmlString("#A0DCE1", out color) == false)
                            color = Color.cyan;
                    }
                    else if (playerCrowd.Position == 3)
                    {
                        if (ColorUtility.TryParseHtmlString("#CD7332", out color) == false)
                            color = Color.cyan;
                    }

                    positionTopText.color = color;
                }
                if(positionTopPlacer != default)
                {
                    // The place and the death marker are mutually exclusive: a dead player shows
                    // the death icon instead of the place.
                    positionTopPlacer.gameObject.SetActive(!playerCrowd.IsDead);
                }
                if(deathIconPlacer != default)
                {
                    deathIconPlacer.gameObject.SetActive(playerCrowd.IsDead);
                }
                if (ownSelectionBG != default)
                {
                    ownSelectionBG.gameObject.SetActive(playerCrowd.Controller.IsMine);
                }
                if (teamColoredImage != default)
                {
                    // The team image takes the player's own Color, while the count and place texts
                    // use fixed colours.
                    teamColoredImage.color = playerCrowd.Color;
                }


            }
        }

        #region IUIItem

        public UIItemType ItemType { get { return UIItemType.ItemTopRating; } }

        public void Initialize(params object[] parameters)
        {
            playerCrowd = parameters.Get<PlayerCrowd>(0);
            UpdateData();
        }

        public void Move(int index) { }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        #endregion
    }
}
