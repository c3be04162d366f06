namespace CyreLor
{
    /// <summary>
    /// Description of one damage.
    /// </summary>
    public interface IDamageInfo
    {
    }
}
