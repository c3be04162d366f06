/*
 * Shows one leaderboard row from a DataMember. Initialize stores the member and calls UpdateInfo,
 * which fills the rank, nickname and score texts and moves the row to the sibling position
 * matching its place.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemTop : UIBase, IUIItem
    {
        [SerializeField] private Image iconAvatar;
        [SerializeField] private TextMeshProUGUI place;
        [SerializeField] private TextMeshProUGUI nick;
        [SerializeField] private TextMeshProUGUI score;

        [SerializeField] private Sprite bronzeMedal;
        [SerializeField] private Sprite silverMedal;
        [SerializeField] private Sprite goldMedal;
        DataMember dataMember;

        public int ID { get; set; }
        public UIItemType ItemType => UIItemType.ItemTop;

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(params object[] parameters)
        {
            dataMember = parameters.Get<DataMember>(0);
            UpdateInfo();
        }

        public void UpdateInfo()
        {
            // Place is zero-based, so adding one gives the shown rank: Place 0 is shown as rank 1.
            long p = dataMember.Place + 1;
            // The rank number is shown only for rank 4 and below. Ranks 1 to 3 hide it; for
            // example Place 2 gives rank 3, so the number is hidden.
            place.gameObject.SetActive(p > 3);

            place.text = p.ToString();
            // An empty nickname falls back to "Player_" followed by the player id.
            nick.text = dataMember.Nick.IsNullOrEmpty() ? "Player_" + dataMember.PlayerId : dataMember.Nick;
            score.text = dataMember.Score.ToFormatNumber();

            rectTransform.SetSiblingIndex((int)dataMember.Place);
        }

        public void Move(int index)
        {

        }
    }
}
