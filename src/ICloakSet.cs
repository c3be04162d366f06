namespace CyreLor
{
    /// <summary>
    /// A set of customization items worn together.
    /// </summary>
    public interface ICloakSet
    {
    }
}
