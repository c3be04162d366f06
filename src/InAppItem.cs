/*
 * Plain data for one in-app purchase product: its id, title, display price text, iso string,
 * decimal price, transaction id and availability flag. The constructor sets every value, and all
 * of them stay writable afterwards.
 */
using UnityEngine;

namespace CyreLor
{
    public class InAppItem : IInAppItem
    {
        public InAppItem(string id, string title, string price, string iso, decimal localizedPrice, string transactionId, bool available)
        {
            ID = id;
            Title = title;
            Price = price;

            Available = available;

            ISO = iso;
            LocalizedPrice = localizedPrice;
            TransactionID = transactionId;
        }

        public string ID { get; set; }

        public string Title { get; set; }

        public string Price { get; set; }

        public bool Available { get; set; }

        public string ISO { get; set; }

        public decimal LocalizedPrice { get; set; }

        public string TransactionID { get; set; }
    }
}
