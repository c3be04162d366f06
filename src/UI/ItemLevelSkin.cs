/*
 * List cell for one hero unit, showing its icon, a dark overlay, a lock background, a shore tint
 * and a check mark for the unit in use. Initialize stores the unit, sets the icon, joins the
 * toggle group passed in, and subscribes UpdateData to change events on the unit and on its
 * purchase data. OnDestroy removes those same handlers. A click reports the unit to the UI, shows
 * the overlay when the toggle is off and refreshes; Select turns the toggle on first.
 */
using UnityEngine;
using CyreLor.UI;
using UnityEngine.UI;


namespace CyreLor.UI
{
	public class ItemLevelSkin : UIBase, IUIItem
	{
		[SerializeField]
		private Image skinIcon;
		[SerializeField]
		private Image darkIcon;
		[SerializeField]
		private Image shoreImage;
		[SerializeField]
		private Color lockShoreColor = new Color(0, 0, 0, 225f);
		[SerializeField]
		private Color unlockShoreColor = new Color(0, 0, 0, 108f);
		[SerializeField]
		private RectTransform lockedBG;
		[SerializeField]
		private RectTransform usedSkinCheckIcon;

		[SerializeField]
		private Toggle skinToggle;

		private DataUnitHero dataHero;


		public int ID { get { return gameObject.GetInstanceID(); } set { } }


		public void OnItemClick()
		{
			if(dataHero != null)
			{
				StaticType.UI.Reaction(Message.ItemClick, dataHero);
			}
			
			// The overlay state is read after the toggle changes, so an unchecked cell appears
			// darkened.
			darkIcon.gameObject.SetActive(!skinToggle.isOn);

			UpdateData();
		}

		/// <summary>
		/// Removing the handlers stops the data objects from calling UpdateData on a destroyed
		/// cell.
		/// </summary>
		private void OnDestroy()
		{
			if(dataHero != null)
			{
				dataHero.OnChangedItem -= UpdateData;
				
				if(dataHero.DataPurchase != null)
				{
					dataHero.DataPurchase.OnChangedItem -= UpdateData;
				}
			}
		}

		private void UpdateData()
		{
			if(dataHero == null)
			{
				return;
			}

			usedSkinCheckIcon.gameObject.SetActive(dataHero.Current);

			if(lockedBG != null)
			{
				// Both the lock background and the shore colour follow Available(Payer), so an
				// unavailable unit shows the lock and the lock tint together.
				lockedBG.gameObject.SetActive(!dataHero.Available(Payer));
			}

			if(shoreImage != null)
			{
				shoreImage.color = dataHero.Available(Payer) ? unlockShoreColor : lockShoreColor;
			}

			// The icon and its dark copy are reloaded on every refresh, so a changed icon path is
			// picked up.
			skinIcon.sprite = ResourcesLoader.Load<Sprite>(dataHero.Reference.Icon);
			darkIcon.sprite = ResourcesLoader.Load<Sprite>(dataHero.Reference.Icon);
		}


		internal void Select()
		{
			skinToggle.isOn = true;
			OnItemClick();
		}


		public UIItemType ItemType { get { return UIItemType.ItemLevelSkin; } }

		public void Initialize(object[] parameters)
		{
			dataHero = parameters.Get<DataUnitHero>(0);

			if(dataHero != null && (bool)skinIcon)
			{
				Sprite sprite = ResourcesLoader.Load<Sprite>(dataHero.Reference.Icon);

				if((bool)sprite)
				{
					skinIcon.sprite = sprite;
				}
			}

			skinToggle.group = parameters.Get<ToggleGroup>(0);

			// The unit is dereferenced here without a null check, so Initialize expects a unit in
			// the parameters.
			dataHero.OnChangedItem += UpdateData;
			if(dataHero.DataPurchase != null)
			{
				dataHero.DataPurchase.OnChangedItem += UpdateData;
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
