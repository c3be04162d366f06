/*
 * A leaderboard row for one PlayerCrowd, showing the count, nickname and "#position" in the
 * player's colour, plus a highlight for the local player. The row follows its player through
 * OnChange. UpdateData(PlayerCrowd) moves that subscription when a panel reassigns the row to
 * another player after re-sorting.
 */
using CyreLor.CROWD;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemTopPlayer : UIBase, IUIItem
    {
        [SerializeField]
        private Image skinsIcon;
        [SerializeField]
        private TextMeshProUGUI skinsAmountText;
        [SerializeField]
        private TextMeshProUGUI nicknameText;
        [SerializeField]
        private TextMeshProUGUI positionTopText;
        [SerializeField]
        private RectTransform ownSelectionBG;

        private PlayerCrowd player;
        /// <summary>
        /// Holds the last position written to the text; it stays -1 until a position has been
        /// shown.
        /// </summary>
        private int currentPlace = -1;


        public int ID
        {
            get { return gameObject.GetInstanceID(); }
            set { }
        }

        public void UpdateData(PlayerCrowd newPlayer)
        {
            // The subscription changes only when the player differs, so reusing a row for the same
            // player does not subscribe twice.
            if(newPlayer != player)
            {
                // The old player is unsubscribed first, so its changes stop redrawing this row.
                if(player != default)
                    player.OnChange -= UpdateData;
                player = newPlayer;
                player.OnChange += UpdateData;
            }
            UpdateData();
        }

        private void UpdateData()
        {
            if(player != default)
            {
                if (skinsIcon != default)
                {
                    var icon = ResourcesLoader.Load<Sprite>(string.Empty);
                    if (icon != null)
                        skinsIcon.sprite = icon;
                }

                if (skinsAmountText != default)
                {
                    skinsAmountText.text = player.Count.ToString();
                    skinsAmountText.color = player.Color;
                }
                if (skinsIcon != default)
                {
                    skinsIcon.color = player.Color;
                }
                if (nicknameText != default)
                {
                    nicknameText.text = player.Nick;
                    nicknameText.color = player.Color;
                }
                if (positionTopText != default)
                {
                    var pos = player.Position;
                    // For example, Position 4 is shown as "#4".
                    positionTopText.text = "#" + pos;
                    positionTopText.color = player.Color;

                    currentPlace = pos;
                }
                if (ownSelectionBG != default)
                {
                    // The highlight is shown only for the player controlled on this client.
                    ownSelectionBG.gameObject.SetActive(player.Controller.IsMine);
                }
            }
        }

        #region IUIItem

        public UIItemType ItemType { get { return UIItemType.ItemTopRating; } }

        public void Initialize(params object[] parameters)
        {
            // Initialize subscribes directly. A later reassignment through UpdateData(PlayerCrowd)
            // removes this subscription before adding one for the new player.
            player = parameters.Get<PlayerCrowd>(0);
            player.OnChange += UpdateData;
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
