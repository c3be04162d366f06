/*
 * Tracks one in-app purchase: how many times it completed, store price info and recorded
 * transaction ids. Buy passes the reference id to the in-app listener. Final then raises Count,
 * calls the reference's Final, updates the periodic requirement, records the transaction and
 * sends. GetBonus gives a setting only while Count is above zero, and Return sets Count back to
 * zero.
 */
namespace CyreLor {

    using System.Collections.Generic;
    using UnityEngine;

    public class DataPurchase: Data {
        public DataPurchase(string id, IReference reference): base(id, reference) { }
        public DataPurchase(Dictionary<string, object> dictionary): base(dictionary) { }

        public long Count { get; set; }
        public string ISO { get; set; }
        public string FullPrice { get; set; }
        public decimal LocalizedPrice { get; set; }
        public string Price { get; set; }
        public List<string> Transactions { get; set; }

        public void AddTransaction(string transactionId) {
            // Null or empty ids are ignored. The list is created on the first real id, so
            // Transactions stays null until then.
            if(transactionId.IsNullOrEmpty()) {
                return;
            }
            if(Transactions == null) {
                Transactions = new List<string>();
            }
            Transactions.Add(transactionId);
        }

        public void Buy() {
            Debug.LogError("Buy Purchase: " + ReferenceId);
            StaticType.InAppListener.Instance<IInAppListener>().BuyPurchase(ReferenceId);
        }

        public double SaleLeftTime(IPayer payer) {
            // The sale requirement is refreshed only if it has a resource and the absolute time
            // left is more than seven times its Seconds. With Seconds 60, that means Left beyond
            // 420 in either direction.
            if(Reference.SaleRequirement.DataResource != null && Mathf.Abs((float)Reference.SaleRequirement.Left) > Reference.SaleRequirement.Seconds * 7) {
                Reference.SaleRequirement.Update(payer);
            }
            return Reference.SaleRequirement.Left;
        }
        public override float GetBonus(SettingName settingName) {
            if(Count <= 0) {
                return 0;
            }
            return Reference.Settings[settingName].current;
        }

        public void Return(IPayer payer) {
            Count = 0;
            Reference.Return(payer);
            Send();
        }

        public void Final(IPayer payer, string transactionId) {
            Debug.LogErrorFormat("Purchase: {0} final!", ReferenceId);
            Count++;
            Reference.Final(payer);
            Reference.PeriodicRequirement.Update(payer);
            AddTransaction(transactionId);
            Send();
        }

        public ReferencePurchase Reference {
            get { return (ReferencePurchase)base.Reference; }
        }

        public void SetInfo(IInAppItem item) {
            if(item == null) {
                return;
            }
            // In the editor the price is the reference's base cost with a dollar sign, not the
            // store string.
            Price = Application.isEditor ? Reference.BaseCost + "$" : item.Price;
            LocalizedPrice = item.LocalizedPrice;
            // A cost label is translated and used as a format string with the price inserted.
            // Without one, FullPrice equals Price.
            FullPrice = Reference.CostLabel.IsNullOrEmpty() ? Price : string.Format(Reference.CostLabel.Translate(), Application.isEditor ? Price : item.Price);
            ISO = item.ISO;
            Send();
        }

        public ReferenceRewardsUniversal GetPeriodic(IPayer payer) {
            // The editor skips the periodic check, so rewards pay on every call there. Otherwise
            // null is returned when the check fails.
            bool check = Application.isEditor || Reference.PeriodicRequirement.Check(payer);
            if(check) {
                Reference.Rewards.Pay(payer);
                Reference.PeriodicRequirement.Update(payer);
                return Reference.Rewards;
            }
            return null;
        }
        public override void Deserealize(Dictionary<string, object> data) {
            base.Deserealize(data);
            Count = data.Extract<long>("count");
            ISO = data.Extract<string>("iso");
            FullPrice = data.Extract<string>("fullPrice");
            // Entries come back as objects and are converted with ToString. If the key yields
            // null, Transactions keeps its current value.
            List<object> transactions = data.Extract<List<object>>("transactions");
            if(transactions != null) {
                Transactions = new List<string>();
                foreach(object item in transactions) {
                    Transactions.Add(item.ToString());
                }
            }
        }

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();
            dictionary["count"] = Count;
            dictionary["iso"] = ISO;
            dictionary["fullPrice"] = FullPrice;
            dictionary["transactions"] = Transactions;
            return dictionary;
        }
    }
}
