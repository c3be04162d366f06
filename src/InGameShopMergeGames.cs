/*
 * Carries out shop purchases requested through ItemShopBuy messages, choosing units, permanent
 * bonuses, time warps or real-money purchases by reference type. The data collections are fetched
 * on ProfileLoaded, so a purchase message must come after the profile has loaded. Every purchase
 * pays with Payer. A successful purchase plays a UI sound, and a failure is logged.
 */
using UnityEngine;

namespace CyreLor
{
	public class InGameShopMergeGames : StaticBehaviour, IInGameShop
	{
		private ReferenceSettingsLevelHelper helper;
		private DataUnits dataUnits;
		private DataSlots dataSlots;
		private DataPermanentBonuses dataPermanentBonuses;
		private DataTimeWarps dataTimeWarps;
		
		[SerializeField][SoundMixerSelector(SoundMixer.UI)] private int soundUnitFastBuy = 4;
		[SerializeField][SoundMixerSelector(SoundMixer.UI)] private int soundBuyGems = 7;

		private void Start()
		{
			ExtensionsBase.AddSubscriber(StaticType.ProfileCommon, this);
			ExtensionsBase.AddSubscriber(StaticType.UI, this);

			helper = new ReferenceSettingsLevelHelper();
		}

		public override StaticType StaticType
		{
			get { return StaticType.InGameShop; }
		}

		public override void Reaction(Message message, object[] parameters)
		{
			// The base reaction runs first, then the messages this shop handles.
			base.Reaction(message, parameters);

			switch (message)
			{
				case Message.ProfileLoaded:
					dataUnits = ExtensionsBase.GetDatas<DataUnits>(ReferenceType.Units);
					dataSlots = ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots);

					dataPermanentBonuses = ExtensionsBase.GetDatas<DataPermanentBonuses>(ReferenceType.PermatentBonuses);
					dataTimeWarps = ExtensionsBase.GetDatas<DataTimeWarps>(ReferenceType.TimeWarps);
					
					break;
				case Message.ItemShopBuy:
					switch (parameters.Get<ReferenceType>(0))
					{
						// A reference type of None is handled as a unit purchase.
						case ReferenceType.None:
						case ReferenceType.Units:
							BuyUnit(parameters.Get<string>(0), parameters.Get<bool>(0));
							break;
						case ReferenceType.PermatentBonuses:
							BuyPermanentBonus(parameters.Get<string>(0));
							break;
						case ReferenceType.TimeWarps:
							BuyTimeWarp(parameters.Get<string>(0));
							break;
						case ReferenceType.Purchases:
							BuyPurcase(parameters.Get<string>(0));
							break;
					}
					break;
			}
		}

		private void BuyPurcase(string id)
		{
			// In the editor the purchase is completed at once through the data item. On a device
			// it is handed to the in-app listener. The gems sound plays in both cases, whatever
			// the outcome.
			if (Application.isEditor)
            {
                DataPurchase dataPurchase = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, id);
			    dataPurchase.Final(Payer, id);                
            }
            else
            {
                ExtensionsBase.Instance<IInAppListener>(StaticType.InAppListener).BuyPurchase(id);                
            }

			ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundBuyGems);
		}

		private void BuyTimeWarp(string id)
		{
			DataTimeWarp dataTimeWarp = dataTimeWarps.GetItem<DataTimeWarp>(id);
				
			// A failed purchase returns early, so no sound plays.
			if(!dataTimeWarp.Buy(Payer))
			{
				Debug.LogErrorFormat("Can't buy dataTimeWarp: {0}", id);
				return;
			}

			ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundUnitFastBuy);
		}

		private void BuyPermanentBonus(string id)
		{
			DataPermanentBonus dataPermanentBonus = dataPermanentBonuses.GetItem<DataPermanentBonus>(id);

			if(!dataPermanentBonus.Buy(Payer))
			{
				Debug.LogErrorFormat("Can't buy dataPermanentBonus: {0}", id);
				return;
			}

			// After a successful purchase, a Congratulation page showing the icon and the
			// translated description of the bonus's current grade is queued.
			ExtensionsBase.Instance<IEventsQueue>(StaticType.EventsQueue).AddToQueue(StaticType.UI, Message.RequestPage, false, Page.Congratulation, 
				new ReferencePriceResource {ResourceType = ReferenceType.PermatentBonuses, ResourceId = id, Icon = dataPermanentBonus.CurrentGrade.Icon, TextRight = dataPermanentBonus.CurrentGrade.Description.Translate()});
			
			ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundUnitFastBuy);
		}
		
		private void BuyUnit(string id, bool fastBuy)
		{
			// The free slot is found before buying, so nothing is charged when the board is full,
			// and that slot is passed to Buy.
			DataSlot freeSlot = dataSlots.GetFree();
			
			if(freeSlot == null)
			{
                Debug.LogError("Can't get free slot!");
				return;
			}
				

			DataUnit dataUnit = dataUnits.GetItem<DataUnit>(id);

			if(!dataUnit.Buy(Payer, freeSlot, fastBuy))
			{
				Debug.LogError("Can't buy unit!");
				return;
			}

			if(!fastBuy)
			{
				// A free-upgrade page is offered only after a normal buy, and only when all three
				// checks below pass. The first requires a unit level at least five below the
				// current settings level: for example, settings level 12 needs unit level 7 or
				// more, plus the gold requirement. The second requires a level-up unit, and the
				// third requires the ads level-up price to pass.
				bool levelCheck = dataUnit.Reference.Level >= helper.CurrentSettings.Level - 5 && dataUnit.Reference.RequirementGold.Check(Payer);
				bool levelUpUnitCheck = dataUnit.Reference.LevelUpUnit != null;
				bool levelUpPricaCheck = dataUnit.Reference.AdsPriceLevelUp.Check(Payer);
				Debug.LogFormat("levelCheck: {0}; levelUpUnit: {1}; levelUpPrice: {2}", levelCheck, levelUpUnitCheck, levelUpPricaCheck);
				if(levelCheck && levelUpUnitCheck && levelUpPricaCheck)
					ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.UnitFreeUpgrade, freeSlot);
			}

			ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundUnitFastBuy);
		}
	}
}
