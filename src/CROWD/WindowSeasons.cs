/*
 * Lets the player page through the seasons with two arrow buttons, buy the season on screen, or
 * start a battle. Each button click first plays a scale tween, and the real handler runs as that
 * tween's callback. seasonNumber indexes seasons.Items and selectedSeason holds the item at that
 * index. Every change of selection sends a SelectItem event with the season's reference order and
 * then calls UpdateData, which refreshes the name and cost and shows either play or buy. AfterShow
 * loads the list once and starts from seasons.Current, and AfterHide sends the current season's
 * order again.
 */
using CyreLor.CROWD;
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowSeasons : Window
    {
        [SerializeField] private Button leftArrow;
        [SerializeField] private Button rightArrow;

        [SerializeField] private Button playButton;
        [SerializeField] private Button buyButton;

        [SerializeField] private TextMeshProUGUI seasonNameText;
        [SerializeField] private TextMeshProUGUI seasonCostText;

        /// <summary>
        /// Loaded on the first AfterShow and kept for the window's life; it is null until then,
        /// which AfterHide checks before using it.
        /// </summary>
        DataSeasons seasons;
        /// <summary>
        /// Position of the shown season in seasons.Items; both arrow handlers wrap it around at the
        /// ends.
        /// </summary>
        int seasonNumber;

        DataSeason selectedSeason;

        void TweenRightArrowButton() { rightArrow.transform.TweenScale(OnRightArrowClick); }
        void OnRightArrowClick()
        {
            seasonNumber++;

            // Wraps past the end to the first season: with 3 seasons, index 2 becomes 3 and then
            // 0.
            if (seasonNumber >= seasons.Items.Count) { seasonNumber = 0; }
            selectedSeason = (DataSeason)seasons.Items[seasonNumber];

            Event(Message.SelectItem, ReferenceType.Seasons, selectedSeason.Reference.Order);

            UpdateData();

        }

        void TweenLeftArrowButton() { leftArrow.transform.TweenScale(OnLeftArrowClick); }
        void OnLeftArrowClick()
        {
            seasonNumber--;

            // Wraps below zero to the last season: with 3 seasons, index 0 becomes -1 and then 2.
            if (seasonNumber < 0) { seasonNumber = seasons.Items.Count - 1; }
            selectedSeason = (DataSeason)seasons.Items[seasonNumber];

            Debug.Log("WindowSeason select: " + seasons.Current.ReferenceId);

            Event(Message.SelectItem, ReferenceType.Seasons, selectedSeason.Reference.Order);

            UpdateData();

        }

        void TweenBuyButton() { buyButton.transform.TweenScale(OnBuyClick); }
        void OnBuyClick()
        {
            selectedSeason.DataPurchase.Buy();
            // Refreshing right after Buy lets UpdateData's Bought check swap the buy button for
            // the play button.
            UpdateData();

        }

        void TweenPlayButton() { playButton.transform.TweenScale(OnPlayClick); }
        void OnPlayClick()
        {
            Event(Message.ToBattle);
            UpdateData();

        }
        protected override void Awake()
        {
            base.Awake();

            if (leftArrow != null) { leftArrow.onClick.AddListener(TweenLeftArrowButton); }
            if (rightArrow != null) { rightArrow.onClick.AddListener(TweenRightArrowButton); }

            if (playButton != null) { playButton.onClick.AddListener(TweenPlayButton); }
            if (buyButton != null) { buyButton.onClick.AddListener(TweenBuyButton); }

        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);

            // On hide the order sent to listeners returns to seasons.Current, so a season that was
            // only browsed to is not left selected.
            if (seasons != null) { Event(Message.SelectItem, ReferenceType.Seasons, seasons.Current.Reference.Order); }
        }


        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            if (seasons == null)
            {
                seasons = ReferenceType.Seasons.GetDatas<DataSeasons>();
                Debug.Log("seasons count = " + seasons.Items.Count);
                foreach (var value in seasons.Items)
                { Debug.Log("*" + value.ReferenceId); }
            }

            // Each show starts from the season marked current, not from the last one browsed.
            selectedSeason = seasons.Current;

            Event(Message.SelectItem, ReferenceType.Seasons, seasons.Current.Reference.Order);

            UpdateData();
        }

        void UpdateData()
        {
            if (seasonNameText != null) { seasonNameText.text = selectedSeason.Reference.Name.Translate(); }
            if (seasonCostText != null) { seasonCostText.text = selectedSeason.GetFullPrice(); }

            // Exactly one of the two buttons is visible: play once the season is bought, buy
            // otherwise.
            if (selectedSeason.Bought)
            {
                playButton.gameObject.SetActive(true);
                buyButton.gameObject.SetActive(false);
            }
            else
            {
                playButton.gameObject.SetActive(false);
                buyButton.gameObject.SetActive(true);
            }

        }


        void OnDisable()
        {
        }


    }
}
