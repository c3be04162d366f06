/*
 * Runs the gem shop window. It lists shop-placed purchases as item views, promotes one
 * time-limited sale purchase in a banner with a countdown, and offers an ads-removal button.
 * AfterShow sizes the grid a frame later and wires the header close button once. It then records
 * the calling page, loads purchases, resources and references, builds the items, subscribes to
 * changes and starts the timer. The timer re-arms itself every second while the sale has time
 * left. AfterHide and OnDestroy undo the subscriptions, and exit either closes the window or
 * returns to the calling page.
 */
using CyreLor.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace CyreLor
{
	public class WindowShopGemMergeGame : Window
	{
		[Space, SoundMixerSelector(new SoundMixer[]
		{
			SoundMixer.UI
		}), SerializeField]
		private int soundOnExitClick = 12;
		[SerializeField]
		private RectTransform banner;
		[SerializeField]
		private RectTransform saleIconPlacer;
		[SerializeField]
		private TextMeshProUGUI saleValueText;
		[SerializeField]
		private TextMeshProUGUI txtNewSaleButtonText;
		[SerializeField]
		private TextMeshProUGUI txtNewSaleText;
		[SerializeField]
		private TextMeshProUGUI txtOldSaleText;
		[SerializeField, Space]
		private Button btnGetOffer;
		[SerializeField]
		private Slider sliderOfferEnd;
		[SerializeField]
		private TextMeshProUGUI txtOfferTimeout;
		[SerializeField]
		private RectTransform othersElementsPlacer;
		/// <summary>
		/// Defaults to Main. AfterShow replaces it with parameter 1 only when that is BoostShop,
		/// RandomBonus or Shop, and OnExitButton decides by it.
		/// </summary>
		private Page callFromPage = Page.Main;
		[SerializeField, Space]
		private RectTransform removeADSPlace;
		[SerializeField]
		private Button removeADSButton;
		/// <summary>
		/// Reference id passed to GetData in Awake to find the ads-removal purchase.
		/// </summary>
		[SerializeField]
		private string purchaseADSFreeId = "zalrarel.mergeship.purchases.adsremove";
		[SerializeField]
		private string dataPurchaseVIPId = "zalrarel.mergeship.purchases.vip";
		[SerializeField]
		private GridLayoutGroup gridLayout;
		[SerializeField, Space]
		private PanelHeader header;
		[SerializeField]
		private ScrollRect scroll;
		private ReferencePurchases referencePurchases;
		private DataResources dataResources;
		private DataPurchases purchases;
		/// <summary>
		/// The first Sale-placed purchase found with time left while the items are built. Nothing
		/// here clears it again.
		/// </summary>
		private DataPurchase specialPurchase;
		private DataPurchase dataPurchaseADSFree;
		private Dictionary<DataPurchase, IUIItem> bonusItems;
		private Button headerCloseButton;
		private IUIItem bonusItem1;
		private IUIItem bonusItem2;
		/// <summary>
		/// Handle to the pending one-second tick, kept so it can be stopped before a new one starts
		/// or on hide.
		/// </summary>
		private Coroutine timeUpdate;
		private void TweenADSButton()
		{
			// The click only starts a ping-pong scale tween; OnRemoveADS is passed as the tween's
			// callback and does the buying.
			this.removeADSButton.transform.TweenScale(new Action(this.OnRemoveADS), TweenMode.PingPong, 1);
		}
		private void OnRemoveADS()
		{
			this.dataPurchaseADSFree.Buy();
			// Refreshes afterwards so the ads-removal block can hide once Count rises.
			this.UpdateBonuses();
		}
		protected override void Awake()
		{
			base.Awake();
			this.btnGetOffer.onClick.AddListener(new UnityAction(this.TweenGetOtherButton));
			this.dataPurchaseADSFree = this.GetData<DataPurchase>(ReferenceType.Purchases, this.purchaseADSFreeId);
			if (this.removeADSButton != null)
			{
				this.removeADSButton.onClick.AddListener(new UnityAction(this.TweenADSButton));
			}
		}
		/// <summary>
		/// Waiting one frame lets the layout produce the rect width before it is measured.
		/// </summary>
		private IEnumerator SetSize()
		{
			yield return null;
			RectTransform rectTransform = (RectTransform)this.gridLayout.transform;
			// For example, width 900, 3 columns and spacing 30 give 900/3 − (30/3 − 1) = 291,
			// applied as square cells.
			float x = rectTransform.rect.width / (float)this.gridLayout.constraintCount - (this.gridLayout.spacing.x / (float)this.gridLayout.constraintCount - 1f);
			Vector2 size = new Vector2(x, x);
			this.gridLayout.cellSize = size;
			this.scroll.horizontalNormalizedPosition = 0f;
		}
		protected override void AfterShow(object[] parameters)
		{
			base.StartCoroutine(this.SetSize());
			// The close button is looked up and subscribed only on the first show; caching it
			// stops later shows from adding a second listener.
			if (this.headerCloseButton == null && this.header != null)
			{
				this.headerCloseButton = this.header.GetButtonObject();
				if (this.headerCloseButton != null)
				{
					this.headerCloseButton.onClick.AddListener(new UnityAction(this.OnExitButton));
				}
			}
			base.AfterShow(parameters);
			Page page = parameters.Get<Page>(1);
			if (page == Page.BoostShop || page == Page.RandomBonus || page == Page.Shop)
			{
				this.callFromPage = page;
			}
			else
			{
				this.callFromPage = Page.Main;
			}
			this.purchases = this.GetDatas<DataPurchases>(ReferenceType.Purchases);
			this.dataResources = this.GetDatas<DataResources>(ReferenceType.Resources);
			this.referencePurchases = this.GetRefs<ReferencePurchases>(ReferenceType.Purchases);
			// This must run before the subscription below, because UpdateBonuses is what sets
			// specialPurchase.
			this.UpdateBonuses();
			if (this.dataResources != null)
			{
				DataResources resources = this.dataResources;
				resources.OnChangedCollection = (Action)Delegate.Combine(resources.OnChangedCollection, new Action(this.OnOthersChanged));
			}
			if (this.specialPurchase != null)
			{
				DataPurchase purchase = this.specialPurchase;
				purchase.OnChangedItem = (Action)Delegate.Combine(purchase.OnChangedItem, new Action(this.UpdateTimer));
			}
			this.UpdateTimer();
		}
		private void OnExitReaction()
		{
			this.Instance<ISounds>(StaticType.Sounds).Play(this.soundOnExitClick, new object[0]);
		}
		private void UpdateTimer()
		{
			double leftTime = 0.0;
			if (this.specialPurchase != null)
			{
				leftTime = (double)this.specialPurchase.SaleLeftTime(this.Payer);
			}
			// Nothing is touched once the sale has no time left, so no new tick is scheduled and
			// the last display stays.
			if (this.specialPurchase != null && leftTime > 0.0)
			{
				if (this.sliderOfferEnd != null)
				{
					// The fill is the remaining fraction of the sale; for example, 1800 of 3600
					// seconds gives 0.5.
					this.sliderOfferEnd.value = (float)(leftTime / (double)this.specialPurchase.Reference.SaleRequirement.Seconds);
				}
				this.txtOfferTimeout.text = this.specialPurchase.SaleLeftTime(this.Payer).ToTime();
				if (this.timeUpdate != null)
				{
					// Stopping the old tick first keeps a single timer chain running.
					base.StopCoroutine(this.timeUpdate);
				}
				this.timeUpdate = base.StartCoroutine(this.OnTimeoutUpdate());
			}
		}
		private IEnumerator OnTimeoutUpdate()
		{
			// A one-shot wait that calls UpdateTimer, which schedules the next tick, forming a
			// loop.
			yield return new WaitForSeconds(1f);
			this.UpdateTimer();
			yield break;
		}
		private void TweenGetOtherButton()
		{
			this.btnGetOffer.transform.TweenScale(new Action(this.OnGetOffer), TweenMode.PingPong, 1);
		}
		private void OnGetOffer()
		{
			// Sends the buy request with the reference type and the sale purchase's id, then
			// refreshes the items and the timer.
			this.Event(Message.ItemShopBuy, new object[]
			{
				ReferenceType.Purchases,
				this.specialPurchase.ReferenceId
			});
			this.UpdateBonuses();
			this.UpdateTimer();
		}
		private void OnExitButton()
		{
			// From Main the window simply closes; from the other pages it asks to switch back to
			// that page.
			if (this.callFromPage == Page.Main)
			{
				this.Close(-1f);
				return;
			}
			this.Event(Message.SetPage, new object[]
			{
				this.callFromPage,
				true
			});
		}
		protected override void AfterHide(object[] parameters)
		{
			base.AfterHide(parameters);
			if (this.dataResources != null)
			{
				DataResources resources = this.dataResources;
				resources.OnChangedCollection = (Action)Delegate.Remove(resources.OnChangedCollection, new Action(this.OnOthersChanged));
			}
			if (this.specialPurchase != null)
			{
				DataPurchase purchase = this.specialPurchase;
				purchase.OnChangedItem = (Action)Delegate.Remove(purchase.OnChangedItem, new Action(this.UpdateTimer));
			}
			if (this.timeUpdate != null)
			{
				base.StopCoroutine(this.timeUpdate);
			}
		}
		public void UpdateBonuses()
		{
			if (this.dataResources == null)
			{
				return;
			}
			// Items are built once. The sale purchase is set only while still null, but
			// PutIntoSale runs for each Sale purchase with time left and always fills the banner
			// from specialPurchase.
			if (this.bonusItems == null || this.bonusItems.Count == 0)
			{
				this.bonusItems = new Dictionary<DataPurchase, IUIItem>();
				foreach (ReferencePurchase reference in this.referencePurchases.ItemsSorted)
				{
					DataPurchase data = reference.Data;
					if (reference.Place == BonusPlace.Shop)
					{
						this.bonusItems.Add(data, this.CreateBonusView(data));
					}
					else
					{
						if (reference.Place == BonusPlace.Sale)
						{
							if (data.SaleLeftTime(this.Payer) > 0.0)
							{
								if (this.specialPurchase == null)
								{
									this.specialPurchase = data;
								}
								this.PutIntoSale();
							}
						}
					}
				}
			}
			double leftTime = 0.0;
			if (this.specialPurchase != null)
			{
				leftTime = (double)this.specialPurchase.SaleLeftTime(this.Payer);
			}
			// The banner shows only while the sale purchase has time left.
			bool saleActive = this.specialPurchase != null && leftTime > 0.0;
			this.banner.gameObject.SetActive(saleActive);
			DataPurchase vipPurchase = this.GetData<DataPurchase>(ReferenceType.Purchases, this.dataPurchaseVIPId);
			bool noVip = vipPurchase.Count <= 0L;
			bool noAdsFree = this.dataPurchaseADSFree.Count <= 0L;
			// The ads-removal offer appears only when neither VIP nor ads-free is owned (Count ≤
			// 0) and no sale banner is showing.
			this.removeADSPlace.gameObject.SetActive(noVip && noAdsFree && !saleActive);
		}
		private void PutIntoSale()
		{
			this.txtNewSaleButtonText.text = this.specialPurchase.FullPrice;
			this.txtNewSaleText.text = this.specialPurchase.FullPrice;
			// Shows the old price as triple the localized price followed by the ISO code; for
			// example, 4.99 gives 14.97.
			this.txtOldSaleText.text = this.specialPurchase.LocalizedPrice * 3m + this.specialPurchase.ISO;
			// The bonus icon is hidden when the reference has no bonus text.
			this.saleIconPlacer.gameObject.SetActive(!this.specialPurchase.Reference.Bonus.IsNullOrEmpty());
			this.saleValueText.text = this.specialPurchase.Reference.Bonus;
		}
		private IUIItem CreateBonusView(DataPurchase bonus)
		{
			return UIItemType.ItemShopGem.Create(this.othersElementsPlacer, new object[]
			{
				bonus,
				base.Payer
			});
		}
		private void OnOthersChanged()
		{
			this.UpdateBonuses();
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (this.dataResources != null)
			{
				DataResources resources = this.dataResources;
				resources.OnChangedCollection = (Action)Delegate.Remove(resources.OnChangedCollection, new Action(this.OnOthersChanged));
			}
			if (this.header != null)
			{
				Button buttonObject = this.header.GetButtonObject();
				if (buttonObject != null)
				{
					// A new UnityAction for the same target and method matches the listener added
					// in AfterShow.
					buttonObject.onClick.RemoveListener(new UnityAction(this.OnExitButton));
				}
			}
		}
	}
}
