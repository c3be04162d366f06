/*
 * Defines simple typed player values (bools, longs and strings), each a Data item with a Value and
 * a matching DataCollection. A fresh item takes its reference's DefaultValue. Set and the other
 * mutators update Value and call Send. Serialize and Deserealize store the value under the "value"
 * key.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataBool : Data
    {
        public DataBool(string id, IReference reference) : base(id, reference)
        {
            // New items copy the default from their reference.
            Value = Reference.DefaultValue;
        }

        public DataBool(Dictionary<string, object> data) : base(data)
        {
        }

        public bool Value { get; set; }

        public new ReferenceBool Reference => (ReferenceBool)base.Reference;

        public void Set(bool value)
        {
            Value = value;
            Send();
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            Value = data.Extract<bool>("value");
        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = base.Serialize();
            data["value"] = Value;
            return data;
        }
    }

    /// <summary>
    /// Collection of boolean values, tied to the Bools reference type.
    /// </summary>
    public class DataBools : DataCollection
    {
        public DataBools()
        {
        }

        protected override ReferenceType ReferenceType => ReferenceType.Bools;

        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataBool(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            // Ids follow collection size, so the fourth item created gets "3".
            return new DataBool(Items.Count.ToString(), reference);
        }
    }

    public class DataLong : Data
    {
        public DataLong(string id, IReference reference) : base(id, reference)
        {
            Value = Reference.DefaultValue;
        }

        public DataLong(Dictionary<string, object> data) : base(data)
        {
        }

        public long Value { get; set; }

        public new ReferenceLong Reference => (ReferenceLong)base.Reference;

        /// <summary>
        /// The price amount is converted to long and added, and the reward always succeeds.
        /// </summary>
        public override bool Reward(IPrice price, IPayer payer)
        {
            Value += (long)price.GetAmount(payer);
            Send();
            return true;
        }

        /// <summary>
        /// Fills the translated description with Value as {0} and the reference's MaxValue as {1}.
        /// A translated text "{0}/{1}" with Value 3 and MaxValue 10 gives "3/10".
        /// </summary>
        public string GetText()
        {
            return string.Format(Reference.Description.Translate(), this.Value, this.Reference.MaxValue);
        }

        /// <summary>
        /// Negative deltas subtract. Unlike DataResource, no score is kept.
        /// </summary>
        public void Increment(long delta = 1)
        {
            Value += delta;
            Send();
        }

        public void Set(long value)
        {
            Value = value;
            Send();
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            Value = data.Extract<long>("value");
        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = base.Serialize();
            data["value"] = Value;
            return data;
        }
    }

    /// <summary>
    /// The same pattern for long values, under the Longs reference type.
    /// </summary>
    public class DataLongs : DataCollection
    {
        public DataLongs()
        {
        }

        protected override ReferenceType ReferenceType => ReferenceType.Longs;

        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataLong(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            return new DataLong(Items.Count.ToString(), reference);
        }
    }

    public class DataString : Data
    {
        public DataString(string id, IReference reference) : base(id, reference)
        {
            Value = Reference.DefaultValue;

            // A default of exactly "Player" gets an underscore and the current time appended, so
            // each newly created name carries a time-based suffix.
            if (Value == "Player")
            {
                Value += "_" + ExtensionMethods.CurrentTime();
            }
        }

        public DataString(Dictionary<string, object> data) : base(data)
        {
        }

        public string Value { get; set; }

        public new ReferenceString Reference => (ReferenceString)base.Reference;

        public void Set(string value)
        {
            Value = value;
            Send();
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            // Read from the "value" key that Serialize writes.
            Value = data.Extract<string>("value");
        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = base.Serialize();
            data["value"] = Value;
            return data;
        }
    }

    public class DataStrings : DataCollection
    {
        public DataStrings()
        {
        }

        protected override ReferenceType ReferenceType => ReferenceType.Strings;

        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataString(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            // As in the other collections, the new id is the current item count as a string.
            return new DataString(Items.Count.ToString(), reference);
        }
    }
}
