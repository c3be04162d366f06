/*
 * Saved state of one crowd unit: whether it is selected, shown and bought, plus the rule for
 * whether a payer may have it. Each setter that changes state calls Send. Serialize and
 * Deserealize store the three flags under the keys value, show and bought.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataUnitCrowd : Data
    {
        #region Fields

        private DataPurchase dataPurchase;

        #endregion

        #region Constructor

        public DataUnitCrowd(string id, IReference reference) : base(id, reference)
        {
            // A new entry starts selected only when its reference is the default unit.
            Used = Reference.IsDefault;
        }

        public DataUnitCrowd(Dictionary<string, object> data) : base(data)
        {
        }

        #endregion

        #region Properties

        public bool Used { get; set; }

        public bool Show { get; set; }

        public bool Bought { get; set; }

        public void SetShow(bool value)
        {
            Show = value;
            Send();
        }

        public override bool Reward(IPrice price, IPayer payer)
        {
            Bought = true;
            Send();
            return base.Reward(price, payer);
        }

        /// <summary>
        /// Order of checks: a bought unit is always available. With a linked purchase, a purchase
        /// count above zero makes it available; otherwise the requirement is checked, but only if
        /// it has an id. Without a purchase, the requirement alone decides.
        /// </summary>
        public bool Available(IPayer payer)
        {
            if (Bought)
                return true;

            if (DataPurchase != null)
            {
                bool accessibility = DataPurchase.Count > 0;
                if (!accessibility)
                {
                    if (!Reference.Requirement.Id.IsNullOrEmpty())
                        accessibility = Reference.Requirement.Check(payer);
                }
                return accessibility;
            }

            return Reference.Requirement.Check(payer);
        }

        public DataPurchase DataPurchase
        {
            get
            {
                // Null when the reference names no purchase; otherwise looked up once and then
                // cached.
                if (Reference.PurchaseId.IsNullOrEmpty())
                    return null;

                if (dataPurchase == null)
                {
                    dataPurchase = this.GetData<DataPurchase>(ReferenceType.Purchases, Reference.PurchaseId);
                }

                return dataPurchase;
            }
        }

        #endregion

        #region Data

        public new ReferenceUnitCrowd Reference
        {
            get
            {
                return (ReferenceUnitCrowd)base.Reference;
            }
        }

        #endregion

        #region Data

        public void SetCurrent(bool value)
        {
            // An unchanged value returns early, so Send fires only on a real change.
            if (Used == value)
                return;

            Used = value;

            Send();
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            Used = data.Extract<bool>("value");
            Show = data.Extract<bool>("show");
            Bought = data.Extract<bool>("bought");
        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = base.Serialize();
            data["value"] = Used;
            data["show"] = Show;
            data["bought"] = Bought;
            return data;
        }
        #endregion
    }
}
