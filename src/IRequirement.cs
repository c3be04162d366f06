namespace CyreLor
{
    /// <summary>
    /// An unlock condition, checked against a payer.
    /// </summary>
    public interface IRequirement : IReference
    {
        string Description { get; }

        bool Check(IPayer payer);

        string Text(IPayer payer);

        double Percent(IPayer payer);

        double Count(IPayer payer);

        void Update(IPayer payer);
    }
}
