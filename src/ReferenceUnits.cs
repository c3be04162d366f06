/*
 * Defines one unit level, with its prices, requirements, icon paths and stats. The collection
 * indexes the units by level. Deserealize rebuilds a unit from a dictionary and fills in defaults
 * for missing icons, stats, level-up target and gem level-up price. NextUnit and LevelUpUnit find
 * related units through the collection's level index and cache them once found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	[Serializable]
	public class ReferenceUnit : Reference
	{	
		[SerializeField] 
		Settings settings;
		[SerializeField] private long level;
		/// <summary>
		/// Level of the unit given by an upgrade, exposed as LevelOnAds and resolved by
		/// LevelUpUnit.
		/// </summary>
		[SerializeField] private long levelOnUpgrade;
				
		[Space]
		[Header("Цены")]
		[SerializeField] ReferencePriceGeometryProgression price;

		[SerializeField] ReferencePriceAds priceAds;
		[SerializeField] ReferencePriceAds priceLevelUpAds;
		[SerializeField] ReferencePriceResource priceInGems;
		[SerializeField] ReferencePriceResource priceLevelUpInGems;
		[SerializeField] private ReferenceRewardResource rewardOnCreate; 

		[SerializeField] string iconSlot = string.Empty;
		[SerializeField] string iconAction = string.Empty;
		[SerializeField] string iconHidden = string.Empty;
		[SerializeField] string iconBack = string.Empty;

		#region Requirements

		[Space]
		[Header("Требования")]
		[SerializeField]
		public RequirementUnitLevel requirement;
		[SerializeField] private RequirementUnitLevel requirementGoldPrice;
		[SerializeField] private RequirementUnitLevelEqual requirementAdsPriceUnit;

		#endregion

		public ReferenceUnit(Dictionary<string, object> dictionary) : base(dictionary)
		{ }

		public long LevelOnAds
			=>levelOnUpgrade;
		
		public string IconSlot
		{
			get { return iconSlot; }
		}
		public string IconAction
		{
			get { return iconAction; }
		}
		public string IconHidden
		{
			get { return iconHidden; }
		}
		public string IconBack
		{
			get { return iconBack; }
		}

		public RequirementUnitLevel Requrement => requirement;
		public RequirementUnitLevelEqual RequirementAdsPriceUnit =>requirementAdsPriceUnit;
		public ReferenceRewardResource RewardOnCreate => rewardOnCreate;
		public ReferencePriceAds AdsPriceLevelUp => priceLevelUpAds;
		public IPrice InGemsPriceLevelUp => priceLevelUpInGems;

		public Settings Settings
		{
			get { return settings; }
		}

		public long Level
		{
			get { return level; }
		}

		public IRequirement RequirementGold => requirementGoldPrice;

		/// <summary>
		/// The ads price is used only when both the ads requirement and the ads price itself pass.
		/// Otherwise the gold progression price applies if the gold requirement passes, and the gem
		/// price if it does not.
		/// </summary>
		public IPrice GetPrice(IPayer payer)
		{
			if (requirementAdsPriceUnit.Check(payer) && priceAds.Check(payer))
				return priceAds;

			return requirementGoldPrice.Check(payer) ? price : priceInGems;
		}

		[NonSerialized]
		private ReferenceUnit nextUnit;
		public ReferenceUnit NextUnit
		{
			get
			{
				if (nextUnit != null) return nextUnit;
				
				ReferenceUnits units = ExtensionsBase.Instance<IReferencesContainer>(StaticType.ReferencesContainer).GetRefs<ReferenceUnits>(ReferenceType.Units);
					
				if (!units.ItemsByLevel.TryGetValue(Level + 1, out nextUnit))
					Debug.LogWarning("Next level not found: " + Id + ": " + (Level + 1));

				return nextUnit;
			}
		}

		[NonSerialized]
		private ReferenceUnit levelUpUnit;
		public ReferenceUnit LevelUpUnit
		{
			get
			{
				if (levelUpUnit != null) return levelUpUnit;
				
				ReferenceUnits units = ExtensionsBase.GetRefs<ReferenceUnits>(ReferenceType.Units);

				if (!units.ItemsByLevel.TryGetValue(levelOnUpgrade, out levelUpUnit))
					Debug.LogWarning("LevelUpUnit level not found: " + Id + ": " + Level);

				return levelUpUnit;
			}
		}

		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> d = base.Serialize();

			d["iconSlot"] = iconSlot;
			d["iconAction"] = iconAction;
			d["iconHidden"] = iconHidden;
			d["iconBack"] = iconBack;
			
			d["settings"] = settings.Serialize();
			d["level"] = level;
			d["levelOnUpgrade"] = levelOnUpgrade;
			d["price"] = price.Serialize();
			d["priceAds"] = priceAds.Serialize();
			
			d["priceInGems"] = priceInGems.Serialize();
			d["priceLevelUpInGems"] = priceLevelUpInGems.Serialize();
			d["rewardOnCreate"] = rewardOnCreate.Serialize();

			d["requirement"] = requirement.Serialize();
			d["requirementGoldPrice"] = requirementGoldPrice.Serialize();
			d["requirementAdsPriceUnit"] = requirementAdsPriceUnit.Serialize();

			return d;
		}

		public override void Deserealize(Dictionary<string, object> dictionary)
		{
			base.Deserealize(dictionary);

			Name = Id + ".name";
			level = dictionary.Extract<long>("level");
			iconSlot = dictionary.Extract<string>("iconSlot");
			iconAction = dictionary.Extract<string>("iconAction");
			iconHidden = dictionary.Extract<string>("iconHidden");
			iconBack = dictionary.Extract<string>("iconBack");
			
			string iconName = "unit_" + level;
			Icon = "UI/Icons/Units/" + iconName + string.Empty;
			
			// Each icon path loaded from data is kept only if it is non-empty and contains the
			// level's digits. Otherwise it is rebuilt from the level: level 7 gives
			// "UI/Icons/Units/unit_7_slot".
			if (iconSlot.IsNullOrEmpty() || !iconSlot.Contains(level.ToString()))
				iconSlot = "UI/Icons/Units/" + iconName + "_slot";

			if (iconAction.IsNullOrEmpty() || !iconAction.Contains(level.ToString()))
				iconAction = "UI/Icons/Units/" + iconName + "_track";

			if (iconHidden.IsNullOrEmpty() || !iconHidden.Contains(level.ToString()))
				iconHidden = "UI/Icons/Units/" + iconName + "_hidden";

			if (iconBack.IsNullOrEmpty() || !iconBack.Contains(level.ToString()))
				iconBack = "UI/Icons/Units/" + iconName + "_back";
			
			// An existing Settings object is refilled rather than replaced.
			if (settings == null)
				settings = new Settings(dictionary.Extract<Dictionary<string, object>>("settings"));
			else
				settings.Deserealize(dictionary.Extract<Dictionary<string, object>>("settings"));

			// With fewer than two settings, Speed and Earning are generated from the level. At
			// level 1, speed is 1.1 and earning is round(4.3)/1.1, about 3.64. At level 3, speed
			// is 1.3 and earning is round(4.3 * 2.105^2) = 19, divided by 1.3, about 14.62.
			if (settings == null || settings.Count < 2)
			{
				settings.List.Clear();
				float speed = 1 + (level / 10f);
				settings.List.Add(new Setting(SettingName.Speed, new Clamper(speed)));
				settings.List.Add(new Setting(SettingName.Earning, new Clamper(Mathf.Round(4.3f * Mathf.Pow(2.105f, level-1)) / speed)));
			}
			else
			{
				// Existing settings only get caps: Speed max 6 and Earning max current * 50 /
				// Level. A Level of 0 makes the float division yield infinity or NaN.
				settings[SettingName.Speed].Max = 6;
				settings[SettingName.Earning].Max = settings[SettingName.Earning].current*50f / Level;
			}

			levelOnUpgrade = dictionary.Extract<long>("levelOnUpgrade");
			// A missing upgrade target defaults to the next level, so level 4 gets 5. Level 1
			// keeps 0.
			if (level > 1 && levelOnUpgrade == 0)
				levelOnUpgrade = level + 1;

			// Sub-object ids are built from the unit Id, for example Id + ".price". The discount
			// is tied to the unitsDiscount permanent bonus.
			price = new ReferencePriceGeometryProgression(dictionary.Extract<Dictionary<string, object>>("price"));
			price.Id = Id + ".price";
			price.Category = "shop_ships";
			price.DiscountId = "permanentBonuses.unitsDiscount";
			price.DependenceReferenceId = Id;
			price.DependenceReferenceType = ReferenceType.Units;

			priceAds = new ReferencePriceAds(dictionary.Extract<Dictionary<string, object>>("priceAds"));
			priceAds.Id = Id + ".priceAds";
			priceAds.Amount = -1;
			priceAds.Category = "shop_ships";

			// The level-up ads price is built from the priceAds data only when none exists yet,
			// with a 300-second time requirement. On later loads only its Id, Amount and Category
			// are reset.
			if (priceLevelUpAds == null || priceLevelUpAds.Id.IsNullOrEmpty())
			{
				priceLevelUpAds = new ReferencePriceAds(dictionary.Extract<Dictionary<string, object>>("priceAds"));
				priceLevelUpAds.Requirement.TimeResource = "resources.timeUnitLevelUpAds";
				priceLevelUpAds.Requirement.Seconds = 300;
			}

			priceLevelUpAds.Id = Id + ".priceLevelUpAds";
			priceLevelUpAds.Amount = -1;
			priceLevelUpAds.Category = "shop_ships";
			
			priceInGems = new ReferencePriceResource(dictionary.Extract<Dictionary<string, object>>("priceInGems"));
			priceInGems.Id = Id + ".priceInGems"; 
			priceInGems.Category = "shop_ships";

			priceLevelUpInGems = new ReferencePriceResource(dictionary.Extract<Dictionary<string, object>>("priceLevelUpInGems"));
			// When the data names no resource, the level-up gem price defaults to 3 gems. Its Id
			// is set only in this branch.
			if (priceLevelUpInGems.ResourceId.IsNullOrEmpty())
			{
				priceLevelUpInGems.Id = Id + ".priceLevelUpInGems";
				priceLevelUpInGems.ResourceType = ReferenceType.Resources;
				priceLevelUpInGems.ResourceId = "resources.gems";
				priceLevelUpInGems.Amount = 3;
			}
			priceLevelUpInGems.Category = "shop_ships";
			
			rewardOnCreate = new ReferenceRewardResource(dictionary.Extract<Dictionary<string, object>>("rewardOnCreate"));
			rewardOnCreate.Id = Id + ".rewardOnCreate";
			
			requirement = new RequirementUnitLevel(dictionary.Extract<Dictionary<string, object>>("requirement"));
			requirement.Id = Id + ".requirement";
			
			requirementGoldPrice = new RequirementUnitLevel(dictionary.Extract<Dictionary<string, object>>("requirementGoldPrice"));
			requirementGoldPrice.Id = Id + ".requirementGoldPrice";

			requirementAdsPriceUnit = new RequirementUnitLevelEqual(dictionary.Extract<Dictionary<string, object>>("requirementAdsPriceUnit"));
			requirementAdsPriceUnit.Id = Id + ".requirementAdsPriceUnit";
		}
	}

	[Serializable]
	public class ReferenceUnits : ReferenceCollection
	{
		[SerializeField]
		private List<ReferenceUnit> items;

		/// <summary>
		/// Built on first read from items and not rebuilt after that. Units sharing a level keep
		/// only the last one in the list.
		/// </summary>
		private Dictionary<long, ReferenceUnit> itemsByLevel;
		public Dictionary<long, ReferenceUnit> ItemsByLevel
		{
			get
			{
				if (itemsByLevel == null)
				{
					itemsByLevel = new Dictionary<long, ReferenceUnit>();

					foreach (ReferenceUnit item in items)
					{
						itemsByLevel[item.Level] = item;
					}
				}

				return itemsByLevel;
			}
		}

		public ReferenceUnits()
		{ }

		public override Dictionary<string, object> NewItem()
		{
			Dictionary<string, object> d = base.NewItem();

			// A new item takes the template's level plus one. Its id is zero-padded: level 5 gives
			// "units.ship005", level 12 gives "units.ship012".
			long newLevel = d.Extract<long>("level") + 1;
			d["level"] = newLevel;
			d["id"] = "units.ship0" + (newLevel < 10 ? "0" : "") + newLevel;
			d["name"] = d["id"] + ".name";
			string iconName = "unit_" + newLevel;
			d["icon"] = "UI/Icons/Units/" + iconName + "_slot";
			d["iconSlot"] = "UI/Icons/Units/" + iconName + "_slot";
			d["iconAction"] = "UI/Icons/Units/" + iconName + "_track";
			d["iconHidden"] = "UI/Icons/Units/" + iconName + "_hidden";

			return d;
		}

		public override List<IReference> Items
		{
			// A new converted list is built on every read.
			get { return items.Convert<ReferenceUnit>(); }
		}

		public override void Save(List<IReference> list)
		{
			items = list.Convert<ReferenceUnit>();
		}

		public override IReference CreateItem(Dictionary<string, object> dictionary)
		{
			return new ReferenceUnit(dictionary);
		}
	}
}
