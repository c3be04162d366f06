using System;

namespace CyreLor.UI
{
    /// <summary>
    /// A set of customization items worn together, as listed in SetsContainer.
    /// </summary>
    [Serializable]
    public class CloakSet : ICloakSet
    {
    }
}
