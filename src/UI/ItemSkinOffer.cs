/*
 * Offer cell showing a hero unit's icon and an apply button. Awake wires the button to a scale
 * tween whose callback is OnItemClick, which sends ItemClick with the unit and the SkinOffer page
 * to the UI. Initialize stores the unit, sets the icon and subscribes UpdateData to changes on the
 * unit and its purchase data. OnDestroy removes those handlers, and UpdateData only reloads the
 * icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
	public class ItemSkinOffer : UIBase, IUIItem
	{
		[SerializeField]
		private Image skinIcon;
		[SerializeField]
		private Button applySkinButton;

		private DataUnitHero dataUnit;

		protected override void Awake()
		{
			base.Awake();

			// Without an assigned button, the cell shows its icon but Awake adds no click
			// handling.
			if(applySkinButton != null)
			{
				applySkinButton.onClick.AddListener(OnTweenApplyButton);
			}
		}

		private void OnTweenApplyButton()
		{
			applySkinButton.transform.TweenScale(OnItemClick);
		}

	

		public int ID { get { return gameObject.GetInstanceID(); } set { } }


		public void OnItemClick()
		{
			if(dataUnit != null)
			{
				Debug.Log("ItemClicked " + dataUnit.Id);
				StaticType.UI.Reaction(Message.ItemClick, dataUnit, Page.SkinOffer);
			}
		}

		/// <summary>
		/// Unsubscribing keeps the unit and purchase events from reaching a destroyed cell.
		/// </summary>
		private void OnDestroy()
		{
			if(dataUnit != null)
			{
				dataUnit.OnChangedItem -= UpdateData;
				
				if(dataUnit.DataPurchase != null)
				{
					dataUnit.DataPurchase.OnChangedItem -= UpdateData;
				}
			}
		}

		private void UpdateData()
		{
			if(dataUnit != null)
			{
				var spriteIcon = ResourcesLoader.Load<Sprite>(dataUnit.Reference.Icon);

				// A missing sprite leaves the current icon in place instead of clearing it.
				if(spriteIcon != null)
				{
					skinIcon.sprite = spriteIcon;
				}
			}
		}


		internal void Select()
		{
			OnItemClick();
		}


		public UIItemType ItemType { get { return UIItemType.ItemLevelSkin; } }

		public void Initialize(object[] parameters)
		{
			dataUnit = parameters.Get<DataUnitHero>(0);

			if(dataUnit != null && (bool)skinIcon)
			{
				Sprite sprite = ResourcesLoader.Load<Sprite>(dataUnit.Reference.Icon);

				if((bool)sprite)
				{
					skinIcon.sprite = sprite;
				}
			}

			// The unit is dereferenced here without a null check, so Initialize expects a unit in
			// the parameters.
			dataUnit.OnChangedItem += UpdateData;
			if(dataUnit.DataPurchase != null)
			{
				dataUnit.DataPurchase.OnChangedItem += UpdateData;
			}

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
