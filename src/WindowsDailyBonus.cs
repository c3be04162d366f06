using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using CyreLor.UI;
using UnityEngine.UI;
using System;

namespace CyreLor
{
	/// <summary>
	/// Daily bonus window: pays one reward per calendar day, counting a streak from 0 to 6, where
	/// day index 6 pays the roulette prize instead of a regular item.
	/// </summary>
	public class WindowsDailyBonus : Window
	{
		#region Fields
		[SerializeField] private string dailyLongsId = "longs.daily";
		[SerializeField] private string dailyDatesBeforeId = "longs.daily.days";
		[SerializeField] private string dailyDataId = "rewards.daily";
		[SerializeField] private string rouletteId = "roulettes.main";

	[SerializeField] private Button collectButtonV;
	[SerializeField] private Button collectButtonH;
	[SerializeField]private RectTransform[] verticalItemsPlacer;
	[SerializeField]private RectTransform verticalViewPort;
	[SerializeField] private RectTransform[] horizontalItemPlacer;
	[SerializeField] private RectTransform horizontalViewPort;
	[SerializeField] private TextMeshProUGUI extrabonusHeaderCaptionV;
	[SerializeField] private Image extrabonusIconV;
	[SerializeField] private RectTransform extraCurrentMarkV;
		
	[SerializeField] private TextMeshProUGUI extrabonusHeaderCaptionH;
	[SerializeField] private Image extrabonusIconH;
	[SerializeField] private RectTransform extraCurrentMarkH;

		private DataRewardCounter dataDaily;
		private List<ItemDailyBonus> itemsV;
		private List<ItemDailyBonus> itemsH;
		private DataLong dailyCurrent;
		private DataLong dailyDaysBefore;
		private bool isHorizontal = false;
		private DataRoulette dataRoulette;
		private IPrice currentReward;
		#endregion

		protected override void Start()
		{
			base.Start();

			if (dataRoulette == null)
			{
				dataRoulette = this.GetData<DataRoulette>(ReferenceType.Roulettes, rouletteId);
			}
			FillRoulettePage();


			// Picked after FillRoulettePage so the prize already carries a hero resource id
			// assigned there.
			currentReward = dataRoulette.Reference.Rewards.GetOne();
			this.Reaction(StaticType.UI, Message.UpdateDaily);
		}

		private void FillRoulettePage()
		{
			DataUnitsHero dataUnitsHero = null;
			if (dataUnitsHero == null)
			{
				dataUnitsHero = this.GetDatas<DataUnitsHero>(ReferenceType.Units);
			}

			List<IReference> items = dataRoulette.Reference.Rewards.Items;
			int count = Mathf.Min(items.Count, dataUnitsHero.UnboughtCount);

			List<DataUnitHero> usedReferences = new List<DataUnitHero>();

			DataUnitHero reference = null;

			// Loops until it has one distinct unbought hero per roulette reward, or every unbought
			// hero when there are fewer of them than rewards.
			while (usedReferences.Count < count)
			{
				reference = dataUnitsHero.Random;
				if (reference.Bought || usedReferences.Contains(reference))
					continue;

				usedReferences.Add(reference);
			}

			// Reward i is retargeted to the i-th picked hero, so the rewards list order decides
			// which hero each slot grants.
			for (int i = 0; i < usedReferences.Count; i++)
			{
				((ReferencePrice)items[i]).ResourceId = usedReferences[i].ReferenceId;
			}
		}

		private void OnTweenCollectButtonV()
		{
			collectButtonV.transform.TweenScale(this.OnCollectClick, TweenMode.PingPong, 1);
		}

		private void OnTweenCollectButtonH()
		{
			collectButtonH.transform.TweenScale(this.OnCollectClick, TweenMode.PingPong, 1);
		}

		private void OnCollectClick()
		{
			// Money is paid out one event per unit over time; an amount of 300 takes about 3
			// seconds at 0.01 s per step. The amount is the one the days show, before the
			// counter moves on. The coroutine service runs it, so closing the window doesn't stop it.
			StaticType.Coroutines.Instance<ICoroutines>().StartStaticCoroutine(this, CoinsGiver(dataDaily.GetAmount(Payer)));
			dataDaily.Get();

			// Index 6 is the seventh day, which pays the roulette prize and opens the
			// congratulation page.
			if (dailyCurrent.Value == 6)
			{
				currentReward.Pay(Payer);
				UI.Reaction(Message.SetPage, Page.CongratulationReward, currentReward, pageOnClose);
			}
			else
			{
				itemsV[(int)(dailyCurrent.Value % itemsV.Count)].OnItemClick();
				itemsH[(int)(dailyCurrent.Value % itemsH.Count)].OnItemClick();
			}

			// Wraps the streak back to 0 after day index 6, giving a seven-day cycle: 5 goes to 6,
			// 6 goes to 0.
			dailyCurrent.Set(dailyCurrent.Value + 1 > 6 ? 0 : dailyCurrent.Value + 1);
			// Stores the day number counted from year 1, which keeps growing across the new year.
			dailyDaysBefore.Set(System.DateTime.Now.Ticks / TimeSpan.TicksPerDay);

			collectButtonV.interactable = false;
			collectButtonH.interactable = false;

			Close(2);
		}

		private IEnumerator CoinsGiver(double amount)
		{
			int i = 0;
			// The loop counts whole units, so a fractional amount such as 2.5 gives three steps.
			while (i < amount) {
				i++;
				UI.Event(Message.AddMoney, false, true);
				yield return new WaitForSeconds(0.01f);
			}
		}

		void Update()
		{
			// Switches layout only when orientation actually flips; a square screen keeps
			// whichever layout is active.
			if (!isHorizontal)
			{
				if (Screen.width > Screen.height)
				{
					horizontalViewPort.gameObject.SetActive(true);
					verticalViewPort.gameObject.SetActive(false);

					isHorizontal = true;
				}
			}
			else
			{
				if (Screen.width < Screen.height)
				{
					horizontalViewPort.gameObject.SetActive(false);
					verticalViewPort.gameObject.SetActive(true);
					isHorizontal = false;
				}
			}
		}

		#region MonoBehaviour

		protected override void Awake()
		{
			base.Awake();
			if (collectButtonV != null)
				collectButtonV.onClick.AddListener(OnTweenCollectButtonV);
			if (collectButtonH != null)
				collectButtonH.onClick.AddListener(OnTweenCollectButtonH);
			dataDaily = this.GetData<DataRewardCounter>(ReferenceType.CounterRewards, dailyDataId);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		#endregion

		#region Window

		protected override void AfterShow(params object[] parameters)
		{
			base.AfterShow(parameters);
			UpdateData();
		}

		#endregion

		#region Functions

		void UpdateData()
		{
			if (dailyCurrent == null)
			{
				dailyCurrent = this.GetData<DataLong>(ReferenceType.Longs, dailyLongsId);
			}
			if (dailyDaysBefore == null)
			{
				dailyDaysBefore = this.GetData<DataLong>(ReferenceType.Longs, dailyDatesBeforeId);
			}

			long today = System.DateTime.Now.Ticks / TimeSpan.TicksPerDay;

			// Collecting is allowed once per day, only when today is later than the last collected
			// day.
			collectButtonV.interactable = today > dailyDaysBefore.Value;
			collectButtonH.interactable = today > dailyDaysBefore.Value;
			
			// Missing a day or more, meaning a gap of 2 or more, restarts the streak from the
			// first day.
			if (today - dailyDaysBefore.Value >= 2)
			{
				dailyCurrent.Set(0);
			}

			if (dataDaily != null)
			{
				if (itemsV == null)
					itemsV = new List<ItemDailyBonus>();
				if (itemsH == null)
					itemsH = new List<ItemDailyBonus>();

				// Only six regular slots exist; the seventh day is shown by the separate
				// extra-bonus header and icon.
				int count = dataDaily.Reference.Rewards.Items.Count > 6 ? 6 : dataDaily.Reference.Rewards.Items.Count;

				// Items are added on every show without clearing the lists, so the modulo indexing
				// in OnCollectClick keeps picking from the first six.
				for (int i = 0; i < count; i++)
				{
					ItemDailyBonus itemV = UIItemType.ItemDailyBonus.Create<ItemDailyBonus>(verticalItemsPlacer[i], dataDaily.Reference.Rewards.Items[i], i);					
					itemsV.Add(itemV);
					ItemDailyBonus itemH = UIItemType.ItemDailyBonus.Create<ItemDailyBonus>(horizontalItemPlacer[i], dataDaily.Reference.Rewards.Items[i], i);					
					itemsH.Add(itemH);					
				}
			}

			string extrabonusCaption = "caption_day_7".Translate();
			Sprite extrabonusICon = ResourcesLoader.Load<Sprite>(currentReward.Icon);

			if (extrabonusHeaderCaptionV != null)
				extrabonusHeaderCaptionV.text = extrabonusCaption;
			if (extrabonusIconV != null && extrabonusICon != null)
				extrabonusIconV.sprite = extrabonusICon;
			if (extrabonusHeaderCaptionH != null)
				extrabonusHeaderCaptionH.text = extrabonusCaption;
			if (extrabonusIconH != null && extrabonusICon != null)
				extrabonusIconH.sprite = extrabonusICon;

			extraCurrentMarkH.gameObject.SetActive(dailyCurrent.Value == 6);
			extraCurrentMarkV.gameObject.SetActive(dailyCurrent.Value == 6);
		}

		#endregion
	}
}
