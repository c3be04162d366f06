/*
 * One day cell in a daily bonus list. Initialize reads a reward and a day number from its
 * parameters and calls UpdateData. UpdateData fetches the daily counter from Longs data under
 * dailyLongsId and sets the caption, the reward amount and which chest, cost and mark objects
 * show. OnItemClick, also reached through Select, switches the cell to its opened state and plays
 * the coin effect.
 */
using UnityEngine;
using TMPro;
using CyreLor.UI;

namespace CyreLor.UI
{
	public class ItemDailyBonus : UIBase, IUIItem
	{
		[SerializeField]
		private RectTransform opendChestIconPlace;
		[SerializeField]
		private RectTransform closedChestIconPlace;
		[SerializeField]
		private RectTransform selectionBonusMark;
		[SerializeField]
		private RectTransform blinckPlace;
		[SerializeField]
		private ParticleSystem coinsGetEffect;

		[SerializeField]
		private RectTransform selectedIconPlace;

		[SerializeField]
		private RectTransform costPlace;

		[SerializeField]
		private TextMeshProUGUI dayCaption;
		[SerializeField]
		private TextMeshProUGUI bonusAmountText;

		private ReferenceRewardUniversal dataBonus;
		private int dayNumber;

		private DataLong dailyCurrent;

		[SerializeField]
		private string dailyLongsId = "longs.daily";


		/// <summary>
		/// The id is the GameObject's instance id, and assignments to it are ignored.
		/// </summary>
		public int ID { get { return gameObject.GetInstanceID(); } set { } }


		public void OnItemClick()
		{
			opendChestIconPlace.gameObject.SetActive(true);
			closedChestIconPlace.gameObject.SetActive(false);
			selectedIconPlace.gameObject.SetActive(true);
			costPlace.gameObject.SetActive(false);
			blinckPlace.gameObject.SetActive(false);

			coinsGetEffect.Play();
		}


		private void UpdateData()
		{
			// The counter is looked up once and cached for every later refresh.
			if(dailyCurrent == null)
			{
				dailyCurrent = ReferenceType.Longs.GetData<DataLong>(dailyLongsId);
			}

			// Without a reward nothing is changed, so the cell keeps its prefab state.
			if(dataBonus != null)
			{
				if(dayCaption != null)
				{
					// The caption shows the day number plus one, so day 0 reads as "day 1".
					dayCaption.text = "caption_day".Translate() + " " + (dayNumber+1).ToString();
				}

				if(bonusAmountText != null)
				{
					bonusAmountText.text = dataBonus.GetAmount(Payer).ToString();
				}

				// Days below the counter count as collected. With a counter of 3, days 0 to 2 show
				// the open chest and selected icon, and day 3 onward show the closed chest and
				// cost.
				if(dayNumber < dailyCurrent.Value)
				{
					opendChestIconPlace.gameObject.SetActive(true);
					closedChestIconPlace.gameObject.SetActive(false);
					selectedIconPlace.gameObject.SetActive(true);
					costPlace.gameObject.SetActive(false);
				}
				else
				{
					opendChestIconPlace.gameObject.SetActive(false);
					closedChestIconPlace.gameObject.SetActive(true);
					selectedIconPlace.gameObject.SetActive(false);
					costPlace.gameObject.SetActive(true);
				}

				if(blinckPlace != null)
				{
					// The mark follows the counter modulo 7. With a counter of 9, only the cell
					// whose day number is 2 blinks, and cells numbered 7 or above never match.
					if(dayNumber == dailyCurrent.Value%7)
					{
						blinckPlace.gameObject.SetActive(true);
					}
					else
					{
						blinckPlace.gameObject.SetActive(false);
					}
				}
			}
		}

		internal void Select()
		{
			OnItemClick();
		}


		public UIItemType ItemType { get { return UIItemType.ItemDailyBonus; } }

		public void Initialize(object[] parameters)
		{
			dataBonus = parameters.Get<ReferenceRewardUniversal>(0);
			dayNumber = parameters.Get<int>(0);
			
			UpdateData();
		}


		public void Move(int index)
		{

		}


		public void DestroySelf()
		{
			Destroy(gameObject);
		}
	}
}
