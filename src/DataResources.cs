/*
 * Holds numeric resource balances as Data items in a collection tied to the Resources reference
 * type. DataResource keeps a double Value and routes rewards and payments through Increment.
 * Increment also maintains the inherited Score as a running total of gains.
 */
using System.Collections.Generic;

namespace CyreLor
{
    [System.Serializable]
    public class DataResources : DataCollection
    {
        public DataResources()
        {
        }

        protected override ReferenceType ReferenceType => ReferenceType.Resources;

        public new ReferenceResources Reference => (ReferenceResources)base.Reference;

        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataResource(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            return new DataResource(Items.Count.ToString(), reference);
        }
    }

    [System.Serializable]
    public class DataResource : Data
    {
        public DataResource(string id, IReference reference) : base(id, reference)
        {
            // New resources start at the reference's default amount.
            Value = Reference.DefaultValue;
        }

        public DataResource(Dictionary<string, object> data) : base(data)
        {
        }

        public double Value { get; set; }

        /// <summary>
        /// Score grows only with positive deltas and is never left below Value. Starting from Value
        /// 10 and Score 15, Increment(5) gives 15 and 20, and Increment(-3) then gives 12 and 20.
        /// </summary>
        public void Increment(double delta = 1)
        {
            Value += delta;
            if (delta > 0.0d)
            {
                Score += delta;
            }

            if (Score < Value)
            {
                Score = Value;
            }

            Send();
        }

        public void Set(double value)
        {
            Value = value;
            Send();
        }

        public override bool Reward(IPrice price, IPayer payer)
        {
            Increment(price.GetAmount(payer));
            return true;
        }

        public new ReferenceResource Reference => (ReferenceResource)base.Reference;

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            Value = data.Extract<double>("value");
        }

        public override bool CheckPay(IPrice price, IPayer payer)
        {
            // An amount equal to Value is affordable and would leave zero.
            return Value >= price.GetAmount(payer);
        }

        /// <summary>
        /// Asks the base Pay first and only then deducts the amount through Increment, so spending
        /// never lowers Score.
        /// </summary>
        public override bool Pay(IPrice price, IPayer payer)
        {
            if (!base.Pay(price, payer))
            {
                return false;
            }

            Increment(-price.GetAmount(payer));
            return true;
        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = base.Serialize();
            data["value"] = Value;
            return data;
        }
    }
}
