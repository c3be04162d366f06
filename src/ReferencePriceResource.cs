/*
 * Models prices and rewards. The abstract ReferencePrice keeps the resource type, id and amount,
 * and each subclass decides how Check and Do act on the payer's data: taking a resource, granting
 * one, showing an ad or scaling with earnings. Pay runs Check, then analytics, then Do, so a
 * failed check leaves the payer untouched. Each subclass reports a PriceType string, which
 * Serialize writes out so a collection can recreate the right class. The reward collections either
 * pay every entry in order or pick one entry at random by weight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceRewardsUniversal : ReferenceCollection
    {
        [SerializeField]
        private List<ReferenceRewardUniversal> items;

        public override List<IReference> Items
        {
            get
            {
                // Replacing a null list with an empty one keeps Items from returning null.
                if (this.items == null)
                {
                    this.items = new List<ReferenceRewardUniversal> ();
                }

                return this.items.Convert<IReference> ();
            }
        }

        /// <summary>
        /// Stores the given list object itself, so later changes made through the caller's
        /// reference show up in this collection.
        /// </summary>
        public void SetList(List<ReferenceRewardUniversal> list)
        {
            this.items = list;
        }

        public override void Save(List<IReference> list)
        {
            items = list.Convert<ReferenceRewardUniversal>();
        }

        /// <summary>
        /// Pays each reward in list order and stops at the first one that returns false. Rewards
        /// paid before it stay granted, so false means only that not all of them went through.
        /// </summary>
        public bool Pay(IPayer payer)
        {
            foreach (ReferenceRewardUniversal price in items)
            {
                if (!price.Pay(payer))
                {
                    return false;
                }
            }

            return true;
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceRewardUniversal(dictionary);
        }
    }

    [Serializable]
    public class ReferenceRewardUniversal : ReferencePrice
    {
        public ReferenceRewardUniversal ()
        {

        }

        public ReferenceRewardUniversal (Dictionary<string, object> dictionary) : base (dictionary)
        {

        }

        public override string PriceType
        {
            get
            {
                return "reward.universal";
            }
        }

        /// <summary>
        /// Rewards have no precondition, so Pay always goes on to Do.
        /// </summary>
        public override bool Check(IPayer payer)
        {
            return true;
        }

        /// <summary>
        /// Finds the payer's data entry for ResourceType and ResourceId and lets that entry apply
        /// this reward. A missing id is logged and nothing is granted.
        /// </summary>
        public override void Do (IPayer payer, Action<bool> callback = null)
        {
            Debug.LogFormat ("{0} Do {1}", this.Id, payer);
            Data data = null;
            if (!payer.GetDatas<DataCollection> (this.ResourceType).Dictionary.TryGetValue (this.ResourceId, out data)) 
            {
                Debug.LogErrorFormat ("Resource ID: {0} was not found!", this.ResourceId);
                return;
            }
            // ReferencePrice.Do calls data.Pay, but this calls data.Reward, so the same data entry
            // handles it as a reward instead of a payment.
            data.Reward (this, payer);
        }

        /// <summary>
        /// Builds a separate instance by passing this object's Serialize output to the dictionary
        /// constructor. The copy is always a ReferenceRewardUniversal, even when this is called on
        /// a subclass.
        /// </summary>
        public ReferenceRewardUniversal Clone ()
        {
            return new ReferenceRewardUniversal (this.Serialize ());
        }
    }

    [Serializable]
    public class ReferencePriceAds : ReferencePrice
    {
        /// <summary>
        /// Must pass before an ad is offered, and Do updates it each time the ad is shown.
        /// </summary>
        [SerializeField]
        private RequirementTimeResource requirement;
        [SerializeField]
        private string placementId = string.Empty;
        /// <summary>
        /// Localization key shown in place of a numeric amount; GetAmountString translates it.
        /// </summary>
        [SerializeField]
        private string amountText = "label_free";

        public ReferencePriceAds (Dictionary<string, object> dictionary) : base (dictionary)
        {

        }
        public ReferencePriceAds ()
        {
            
        }

        public override string PriceType
        {
            get
            {
                return "price.ads";
            }
        }

        public string PlacementId
        {
            get
            {
                return this.placementId;
            }
        }

        public RequirementTimeResource Requirement
        {
            get
            {
                return this.requirement;
            }
        }

        public override string GetAmountString (IPayer payer)
        {
            return this.amountText.Translate ();
        }

        /// <summary>
        /// Requires both the time requirement and an available ad for placementId. The requirement
        /// is tested first, so the ads service is not queried when the requirement fails.
        /// </summary>
        public override bool Check(IPayer payer)
        {
            if (!this.requirement.Check (payer))
            {
                return false;
            }
            return StaticType.AdsManager.Instance<IADS> ().AdAvailable (this.placementId);
        }

        /// <summary>
        /// Updates the requirement, asks the ads service to show the placement with the caller's
        /// callback, then runs the base Do. The base Do gets no callback, so only the ads service
        /// reports back to the caller.
        /// </summary>
        public override void Do (IPayer payer, Action<bool> callback = null)
        {
            this.requirement.Update (payer);
            StaticType.AdsManager.Instance<IADS> ().ShowAds (this.placementId, callback);
            base.Do (payer);
        }

        /// <summary>
        /// Left empty, so paying through an ad sends no analytics event from Pay.
        /// </summary>
        protected override void Analitycs (IPayer payer)
        {
        }

        public override Dictionary<string, object> Serialize ()
        {
            Dictionary<string, object> dictionary = base.Serialize ();

            // The requirement must be non-null here. It is written as a nested dictionary, and
            // Deserealize reads that dictionary back into a new RequirementTimeResource.
            dictionary ["requirement"] = this.requirement.Serialize ();
            dictionary ["placementId"] = this.placementId;
            dictionary ["amountText"] = this.amountText;

            return dictionary;
        }

        public override void Deserealize (Dictionary<string, object> dictionary)
        {
            base.Deserealize (dictionary);
            this.requirement = new RequirementTimeResource (dictionary.Extract<Dictionary<string, object>> ("requirement"));
            this.placementId = dictionary.Extract<string> ("placementId");
            this.amountText = dictionary.Extract<string> ("amountText");
        }
    }

    [System.Serializable]
    public class ReferenceRewardWeight : ReferenceRewardUniversal
    {
        /// <summary>
        /// Relative chance used by ReferenceRewardsWeight.GetOne. It defaults to 1, so entries
        /// without a weight key still count.
        /// </summary>
        [SerializeField]
        private long weight = 1;
        [SerializeField]
        private string text = string.Empty;

        public ReferenceRewardWeight (Dictionary<string, object> dictionary) : base (dictionary)
        {

        }

        public ReferenceRewardWeight ()
        {
        }

        public override Dictionary<string, object> Serialize ()
        {
            Dictionary<string, object> dictionary = base.Serialize ();

            dictionary ["weight"] = this.weight;
            dictionary ["text"] = this.text;

            return dictionary;
        }

        public override void Deserealize (Dictionary<string, object> dictionary)
        {
            base.Deserealize (dictionary);

            // The weight key is optional: when it is absent, the current value is kept, which is 1
            // unless Unity serialization set another. The text key has no such check.
            if (dictionary.ContainsKey ("weight"))
            {
                this.weight = dictionary.Extract<long> ("weight");
            }
            this.text = dictionary.Extract<string> ("text");
        }

        public long Weight
        {
            get
            {
                return this.weight;
            }
        }

        public override string GetAmountString (IPayer payer)
        {
            // A non-empty text replaces the numeric amount with its translation. Otherwise the
            // method falls back to the base formatted amount.
            return this.text.IsNullOrEmpty () ? base.GetAmountString (payer) : this.text.Translate ();
        }
    }

    [System.Serializable]
    public class ReferenceRewardsWeight : ReferenceCollection
    {
        [SerializeField]
        private List<ReferenceRewardWeight> items;

        public override List<IReference> Items
        {
            get
            {
                return this.items.Convert<IReference>();
            }
        }

        /// <summary>
        /// Returns the weighted rewards as an IPrice array, building a new array on each call.
        /// </summary>
        public IPrice[] Rewards
        {
            get
            {
                return this.items.ToArray ();
            }
        }

        /// <summary>
        /// Sums all weights, rolls a number in that range, then subtracts weights in list order
        /// until the roll drops to zero or below. Example: with weights 1 and 3 the sum is 4; a
        /// roll of 2.5 minus 1 leaves 1.5, and minus 3 leaves -1.5, so the second reward is
        /// returned. A roll of 0 returns the first reward, and an empty list yields null.
        /// </summary>
        public ReferenceRewardWeight GetOne ()
        {
            long weightFull = 0;

            foreach (ReferenceRewardWeight reward in items)
            {
                weightFull += reward.Weight;
            }

            // The long argument selects the float overload of Random.Range, so the roll can be any
            // value from 0 up to and including the sum.
            float rnd = UnityEngine.Random.Range (0, weightFull);
            Debug.LogFormat ("Summ: {0}; Rnd: {1}", weightFull, rnd);
            foreach (ReferenceRewardWeight reward in items)
            {
                rnd -= reward.Weight;
                if (rnd <= 0)
                {
                    return reward;
                }
            }
            return null;
        }
        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceRewardWeight(dictionary);
        }
    }

    /// <summary>
    /// Basic reference to the price with resource ID and amount.
    /// </summary>
    [System.Serializable]
    public abstract class ReferencePrice : ReferenceIcon, IPrice
    {
        /// <summary>
        /// These fields are set through Unity serialization or Deserealize. Serialize does not
        /// write level, color, textLeft or textRight.
        /// </summary>
        [SerializeField]
        private ReferenceType resourceType = ReferenceType.Resources;
        [SerializeField]
        private string resourceId = string.Empty;
        [SerializeField]
        private double amount = default(double);
        [SerializeField]
        private string textLeft = string.Empty;
        [SerializeField]
        private string textRight = string.Empty;

        [SerializeField]
        private int level = default(int);
        [SerializeField]
        private Color color = new Color (1f, 1f, 1f, 1f);
        [SerializeField]
        private string category = string.Empty;
        [SerializeField]
        private string discountId = string.Empty;

        /// <summary>
        /// Both caches are filled lazily and never cleared, so changing ResourceId or DiscountId
        /// after the first access does not refresh them.
        /// </summary>
        private Reference referenceResource;
        private DataPermanentBonus discount;

        public ReferencePrice ()
        {
        }

        public ReferencePrice(Dictionary<string, object> dictionary) : base (dictionary)
        {
        }

        public virtual int Level
        {
            get
            {
                return this.level;
            }
        }

        /// <summary>
        /// Icons come from the referenced resource, not from this price, so ReferenceResource must
        /// resolve to a non-null entry before this is called.
        /// </summary>
        public override string GetIcon (string type, string quality = "")
        {
            return this.ReferenceResource.GetIcon (type, quality);
        }

        private DataPermanentBonus Discount
        {
            get
            {
                // On first use, the bonus is looked up by discountId in the permanent-bonus data.
                if (this.discount == null)
                    this.discount = ReferenceType.PermatentBonuses.GetData<DataPermanentBonus>(discountId);
                
                return this.discount;
            }
        }

        public Color Color
        {
            get
            {
                return this.color;
            }
        }

        public string Category
        {
            get
            {
                return category;
            }
            set
            {
                this.category = value;
            }
        }

        public override ReferenceType Type
        {
            get
            {
                return ReferenceType.Prices;
            }
        }

        /// <summary>
        /// The TextRight getter translates its stored key, while TextLeft returns its raw text.
        /// </summary>
        public virtual string TextRight
        {
            get
            {
                return this.textRight.Translate ();
            }
            set
            {
                this.textRight = value;
            }
        }

        public override string Icon
        {
            get
            {
                // The price's own icon wins. Otherwise the resource's icon is used, and with no
                // resolved resource the empty own value is returned.
                if (!base.Icon.IsNullOrEmpty ())
                    return base.Icon;

                if (this.ReferenceResource == null)
                {
                    return base.Icon;
                }

                return this.ReferenceResource.Icon;
            }
        }

        public string TextLeft
        {
            get
            {
                return this.textLeft;
            }
            set
            {
                this.textLeft = value;
            }
        }

        public string DiscountId
        {
            get
            {
                return this.discountId;
            }
            set
            {
                this.discountId = value;
            }
        }

        public virtual string GetAmountString(IPayer payer)
        {
            return GetAmount(payer).ToFormatNumber();
        }

        public Reference ReferenceResource
        {
            get
            {
                if (this.referenceResource == null)
                {
                    // Resolved from ResourceType and ResourceId on first access, then reused.
                    this.referenceResource = this.ResourceType.GetRef<Reference>(this.ResourceId);
                }

                return this.referenceResource;
            }
        }

        public ReferenceType ResourceType
        {
            get
            {
                return this.resourceType;
            }
            set
            {
                this.resourceType = value;
            }
        }

        public string ResourceId
        {
            get
            {
                return this.resourceId;
            }
            set
            {
                this.resourceId = value;
            }
        }

        public double Amount
        {
            get
            {
                return this.amount;
            }
            set
            {
                this.amount = value;
            }
        }

        /// <summary>
        /// Check runs first; on failure nothing is sent or paid and the method returns false.
        /// Analytics runs before Do, so the event goes out even if Do then finds no data for
        /// ResourceId.
        /// </summary>
        public virtual bool Pay (IPayer payer, System.Action<bool> callback = null)
        {
            if (!this.Check(payer))
            {
                return false;
            }
            this.Analitycs (payer);
            this.Do(payer, callback);
            return true;
        }

        protected virtual void Analitycs(IPayer payer)
        {
            Dictionary<string, object> analitycsParam = new Dictionary<string, object>();
            string analitycsValue = string.Empty;
            analitycsParam["category"] = this.category;
            analitycsParam["item_id"] = this.Id;
            analitycsParam["value"] = this.GetAmount(payer);
            // Only the three listed currency ids produce an event. Any other resource id leaves
            // analitycsValue empty, and nothing is sent.
            switch (this.resourceId)
            {
                case "resources.gold":
                    analitycsValue = "soft_currency";
                    break;
                case "resources.gems":
                    analitycsValue = "hard_currency";
                    break;
                case "resources.premium":
                    analitycsValue = "upgrade_point_currency";
                    break;
            }

            if (!analitycsValue.IsNullOrEmpty())
            {
                // A currency price with an empty category logs an error and skips the event.
                if (this.category.IsNullOrEmpty())
                {
                    Debug.LogError("МАРК!!! Fix category! " + this.Id);
                    return;
                }

                StaticType.Analitycs.Instance<IAnalitycs>().SendEvent(analitycsValue, analitycsParam);
            }
        }

        /// <summary>
        /// Looks up the payer's data collection for ResourceType and hands this price to the entry
        /// for ResourceId. An unknown id is logged and nothing is paid.
        /// </summary>
        public virtual void Do(IPayer payer, System.Action<bool> callback = null)
        {
            Data data = null;
            if (!payer.GetDatas<DataCollection>(this.ResourceType).Dictionary.TryGetValue(this.ResourceId, out data))
            {
                Debug.LogErrorFormat("Resource ID: {0} was not found!", this.ResourceId);
                return;
            }
            data.Pay(this, payer);
        }

        public virtual void Return (IPayer payer)
        {
        }

        public virtual bool Check(IPayer payer)
        {
            return true;
        }

        /// <summary>
        /// With no discountId the raw amount is returned. Otherwise the amount is cut by the
        /// discount grade's current Discount fraction and rounded with Math.Round: for example, 100
        /// with a fraction of 0.25 gives 75.
        /// </summary>
        public virtual double GetAmount(IPayer payer)
        {
            if (this.discountId.IsNullOrEmpty ())
                return this.amount;

            return System.Math.Round (this.amount *  (1f - Discount.CurrentGrade.Settings [SettingName.Discount].current));
        }

        abstract public string PriceType { get; }

        public override Dictionary<string, object> Serialize ()
        {
            Dictionary<string, object> dictionary = base.Serialize ();

            // The enum is stored as a long and cast back in Deserealize.
            // ReferencePrices.CreateItem switches on priceType to choose which subclass to build.
            dictionary ["resourceType"] = (long)resourceType;
            dictionary ["resourceId"] = resourceId;
            dictionary ["amount"] = amount;
            dictionary ["priceType"] = this.PriceType;
            dictionary ["category"] = this.Category;
            dictionary ["discountId"] = this.discountId;

            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize (dictionary);

            // Reads back the five keys that Serialize writes besides priceType; level, color and
            // the two texts are not read here.
            resourceType = (ReferenceType)dictionary.Extract<long>("resourceType");
            resourceId = dictionary.Extract<string>("resourceId");
            amount = dictionary.Extract<double>("amount");
            this.Category = dictionary.Extract<string> ("category");
            this.discountId = dictionary.Extract<string> ("discountId");
        }

    }

    [Serializable]
    public class ReferencePriceResource : ReferencePrice
    {
        public ReferencePriceResource (Dictionary<string, object> dictionary) : base (dictionary)
        {
        }
        public ReferencePriceResource ()
        {
            
        }

        public override string PriceType
        {
            get
            {
                return "price.resource";
            }
        }

        /// <summary>
        /// Returns false and logs an error when the payer has no data for ResourceId. Otherwise the
        /// data entry decides through CheckPay whether this price can be covered.
        /// </summary>
        public override bool Check (IPayer payer)
        {
            Data data = null;
            if (!payer.GetDatas<DataCollection>(this.ResourceType).Dictionary.TryGetValue(this.ResourceId, out data))
            {
                Debug.LogErrorFormat("Resource ID: {0} was not found!", this.ResourceId);
                return false;
            }
            return data.CheckPay(this, payer);
        }

        public override string GetAmountString (IPayer payer)
        {
            // For unit prices the result is the unit data's amount over the required amount, such
            // as "3/5" when the unit data holds 3 and the price needs 5. Without a resolved unit,
            // only the required amount is shown.
            if (this.ResourceType == ReferenceType.Units)
            {
                if (this.ReferenceResource == null)
                {
                    return this.GetAmount(payer).ToString();
                }
                return string.Format ("{0}/{1}",
                        ((DataUnit)this.ReferenceResource.Data).Amount,
                        this.GetAmount(payer)
                );
            }
            return base.GetAmountString(payer);
        }

        /// <summary>
        /// Copies through a serialize round trip, the same way ReferenceRewardUniversal.Clone does.
        /// </summary>
        public ReferencePriceResource Clone ()
        {
            return new ReferencePriceResource (this.Serialize ());
        }
    }

    [System.Serializable]
    public class ReferenceRewardEarning : ReferenceRewardResource
    {
        /// <summary>
        /// The default is 4 * 60 * 60 = 14400 seconds.
        /// </summary>
        [SerializeField]
        private long seconds = 4 * 60 * 60;

        public ReferenceRewardEarning ()
        {
        }

        public ReferenceRewardEarning (Dictionary<string, object> dictionary) : base(dictionary)
        {
        }

        /// <summary>
        /// Ignores the stored amount and any discount: the result is the payer's full per-second
        /// earning times seconds. For example, 2.5 per second over 14400 seconds gives 36000.
        /// </summary>
        public override double GetAmount (IPayer payer)
        {
            return payer.GetDatas<DataSlots> (ReferenceType.Slots).EarningFullInSecond * seconds;
        }


        public override Dictionary<string, object> Serialize ()
        {
            Dictionary<string, object> dictionary = base.Serialize ();

            dictionary ["seconds"] = seconds;

            return dictionary;
        }

        public override void Deserealize (Dictionary<string, object> dictionary)
        {
            base.Deserealize (dictionary);

            // The seconds key is read unconditionally, unlike the optional weight key in
            // ReferenceRewardWeight.
            seconds = dictionary.Extract<long> ("seconds");
        }
    }
}
