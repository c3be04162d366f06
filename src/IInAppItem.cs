namespace CyreLor
{
    /// <summary>
    /// A store product: Price is the display text, LocalizedPrice the amount in the ISO currency.
    /// </summary>
    public interface IInAppItem
    {
        string ID { get; }

        string Price { get; }

        string ISO { get; }

        decimal LocalizedPrice { get; }

        string TransactionID { get; set; }
    }
}
