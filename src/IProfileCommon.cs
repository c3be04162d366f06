namespace CyreLor
{
    /// <summary>
    /// The profile service (StaticType.ProfileCommon), which is also the payer.
    /// </summary>
    public interface IProfileCommon : IPayer, IStatic
    {
    }
}
