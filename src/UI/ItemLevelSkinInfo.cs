/*
 * Detail panel for one hero unit, with play and buy buttons. Initialize stores the unit, hooks
 * both buttons and refreshes, and UpdateItem swaps the unit and refreshes. Each button plays a
 * scale tween and runs its action as the tween's callback. Buy calls Buy on the unit's purchase
 * data, and play marks the unit current and assigns it as Current on the Units data collection.
 * UpdateData chooses the layout from Bought, Current and Available(Payer).
 */
using UnityEngine;
using TMPro;
using CyreLor.UI;
using UnityEngine.UI;

namespace CyreLor.UI
{
	public class ItemLevelSkinInfo : UIBase, IUIItem
	{
		[SerializeField]
		private Button playButton;
		[SerializeField]
		private Button buyButton;
		[SerializeField]
		private TextMeshProUGUI buyCostText;
		[SerializeField]
		private TextMeshProUGUI additionalCaptionText;
		[SerializeField]
		private RectTransform selectedTextPlacer;

		private DataUnitHero dataUnit;
		

		public int ID { get { return gameObject.GetInstanceID(); } set { } }

		/// <summary>
		/// The purchase runs only when the tween calls back, not at the moment of the click.
		/// </summary>
		private void OnTweenBuyButton()
		{
			buyButton.transform.TweenScale(OnBuyClick);
		}

		private void OnBuyClick()
		{
			if(dataUnit != null)
			{
				dataUnit.DataPurchase.Buy();
			}
		}

		private void OnTweenSelectButton()
		{
			playButton.transform.TweenScale(SelectSkin);
		}

		private void SelectSkin()
		{
			if(dataUnit != null)
			{
				dataUnit.SetCurrent(true);
				// Besides setting the unit's own flag, the unit is also assigned as Current on the
				// shared Units collection.
				ReferenceType.Units.GetDatas<DataUnitsHero>().Current = dataUnit;
			}
		}

		public void UpdateItem(DataUnitHero skinData)
		{
			dataUnit = skinData;

			UpdateData();
		}

		private void UpdateData()
		{
			// With no unit set, the buttons and captions keep whatever state they had.
			if(dataUnit != null)
			{
				// If the unit is bought but not in use, only the play button shows.
				if(dataUnit.Bought && !dataUnit.Current)
				{
					playButton.gameObject.SetActive(true);
					buyButton.gameObject.SetActive(false);
					additionalCaptionText.gameObject.SetActive(false);
					selectedTextPlacer.gameObject.SetActive(false);
				}
				else if(dataUnit.Bought && dataUnit.Current)
				{
					playButton.gameObject.SetActive(false);
					buyButton.gameObject.SetActive(false);
					additionalCaptionText.gameObject.SetActive(false);
					selectedTextPlacer.gameObject.SetActive(true);
				}
				else if(!dataUnit.Bought && dataUnit.Available(Payer))
				{
					playButton.gameObject.SetActive(false);
					buyButton.gameObject.SetActive(false);
					additionalCaptionText.gameObject.SetActive(true);
					selectedTextPlacer.gameObject.SetActive(false);

					if(additionalCaptionText != null)
					{
						Debug.LogError("Mira! Not implemented unitHero.Reference.Type as String for LevelSkinsInformer");
						additionalCaptionText.text = dataUnit.Reference.Name.Translate();
					}
				}
				else if(!dataUnit.Bought && !dataUnit.Available(Payer))
				{
					playButton.gameObject.SetActive(false);
					buyButton.gameObject.SetActive(true);
					additionalCaptionText.gameObject.SetActive(false);
					selectedTextPlacer.gameObject.SetActive(false);

					if(buyCostText != null)
					{
						buyCostText.text = "caption_buy".Translate() + "\n" + dataUnit.GetFullPrice();
					}
				}
				else
				{
					playButton.gameObject.SetActive(false);
					buyButton.gameObject.SetActive(false);
					additionalCaptionText.gameObject.SetActive(false);
				}
			}
		}

		public UIItemType ItemType { get { return UIItemType.ItemLevelSkinInfo; } }

		public void Initialize(object[] parameters)
		{
			dataUnit = parameters.Get<DataUnitHero>(0);

			buyButton.onClick.AddListener(OnTweenBuyButton);
			playButton.onClick.AddListener(OnTweenSelectButton);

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
