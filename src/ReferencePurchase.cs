/*
 * Describes a purchasable store product: universal rewards, optional slot and spawn rewards, sale
 * and periodic time requirements, a base cost, a cost label format and a Unity IAP product type.
 * Final grants the universal, slot and spawn rewards, while Return calls Return only on the slot
 * and spawn rewards. Serialize and Deserealize carry only bonus, hot, rewards and baseCost; the
 * remaining fields come from Unity serialization. The collection builds one ReferencePurchase from
 * each dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CyreLor
{
    [System.Serializable]
    public class ReferencePurchase : Reference
    {
        [SerializeField]
        private ReferenceRewardsUniversal rewards = default(ReferenceRewardsUniversal);
        [SerializeField]
        private string bonus = string.Empty;
        [SerializeField]
        private string hot = string.Empty;
        [SerializeField]
        private ReferenceRewardsUniversal permanentBonuses = default(ReferenceRewardsUniversal);
        [SerializeField]
        private float baseCost = 0.99f;

        [SerializeField]
        private Settings settings = default(Settings);

        [SerializeField]
        private RequirementTimeResource saleRequirement;
        [SerializeField]
        private RequirementTimeResource periodicRequirement;
        /// <summary>
        /// Format string for the displayed cost; the default "{0}" shows the value unchanged.
        /// </summary>
        [SerializeField]
        private string costLabel = "{0}";

        [SerializeField]
        private ProductType productType;

        [SerializeField]
        private ReferenceRewardSlot rewardSlot;
        [SerializeField]
        private ReferenceRewardSpawn rewardSpawn;

        [SerializeField]
        private BonusPlace place;

        public RequirementTimeResource SaleRequirement
        {
            get
            {
                return this.saleRequirement;
            }
        }

        public RequirementTimeResource PeriodicRequirement
        {
            get
            {
                return this.periodicRequirement;
            }
        }
        public string CostLabel
        {
            get
            {
                return this.costLabel;
            }
        }

        public ProductType ProductType
        {
            get
            {
                return this.productType;
            }
        }

        /// <summary>
        /// Gets a reference to the data.
        /// </summary>
        /// <value>The reference to the data.</value>
        public DataPurchase Data
        {
            get
            {
                // Casting the base data to DataPurchase throws if the data is of another type.
                return (DataPurchase)base.Data;
            }
        }

        public ReferenceRewardsUniversal PermanentBonuses
        {
            get
            {
                return this.permanentBonuses;
            }
        }

        public string Bonus
        {
            get
            {
                return this.bonus;
            }
        }

        public string Hot
        {
            get
            {
                return this.hot;
            }
        }

        public float BaseCost
        {
            get
            {
                return this.baseCost;
            }
        }

        public ReferenceRewardsUniversal Rewards
        {
            get
            {
                return this.rewards;
            }
        }

        public BonusPlace Place
        {
            get
            {
                return this.place;
            }
        }

        public Settings Settings
        {
            get
            {
                return this.settings;
            }
        }

        /// <summary>
        /// Pays the universal rewards first and ignores their result, then the slot and spawn
        /// rewards. The slot and spawn rewards are paid only when they are present with a non-empty
        /// Id, so an unset field is skipped.
        /// </summary>
        public void Final (IPayer payer)
        {
            this.Rewards.Pay (payer);
            if( rewardSlot != null && ! rewardSlot.Id.IsNullOrEmpty())
            {
                this.rewardSlot.Pay(payer);
            }
            if( rewardSpawn != null && ! rewardSpawn.Id.IsNullOrEmpty ())
            {
                this.rewardSpawn.Pay (payer);
            }
        }

        /// <summary>
        /// Calls Return on the slot and spawn rewards under the same presence checks as Final; the
        /// universal rewards are left in place.
        /// </summary>
        public void Return(IPayer payer)
        {
            if( rewardSlot != null && ! rewardSlot.Id.IsNullOrEmpty())
            {
                this.rewardSlot.Return(payer);
            }
            if( rewardSpawn != null && ! rewardSpawn.Id.IsNullOrEmpty ())
            {
                this.rewardSpawn.Return (payer);
            }
        }

        public ReferencePurchase ()
        {
        }

        public ReferencePurchase (Dictionary<string, object> dictionary) : base(dictionary)
        {
        }

        public override Dictionary<string, object> Serialize ()
        {
            Dictionary<string, object> dictionary = base.Serialize ();

            dictionary ["bonus"] = this.bonus;
            dictionary ["hot"] = this.hot;
            // The rewards collection must be non-null here; it is written as its own nested
            // dictionary.
            dictionary ["rewards"] = this.rewards.Serialize ();
            dictionary ["baseCost"] = this.baseCost;

            return dictionary;
        }

        public override void Deserealize (Dictionary<string, object> dictionary)
        {
            base.Deserealize (dictionary);
            this.bonus = dictionary.Extract<string> ("bonus");
            this.hot = dictionary.Extract<string> ("hot");
            // Creates the rewards collection when it is missing, so the nested dictionary has an
            // object to load into.
            if (this.rewards == null)
                this.rewards = new ReferenceRewardsUniversal ();
            this.rewards.Deserealize (dictionary.Extract<Dictionary<string, object>> ("rewards"));
            this.baseCost = dictionary.Extract<float> ("baseCost");
        }
    }

    [System.Serializable]
    public class ReferencePurchases : ReferenceCollection
    {
        [SerializeField]
        private List<ReferencePurchase> items;

        public override List<IReference> Items
        {
            get
            {
                return this.items.Convert<IReference> ();
            }
        }
        
        public override void Save (List< IReference > list)
        {
            items = list.Convert< ReferencePurchase > ();
        }

        public override IReference CreateItem (Dictionary<string, object> dictionary)
        {
            return new ReferencePurchase (dictionary);
        }

    }
}
