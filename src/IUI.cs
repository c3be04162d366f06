using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The UI hub (StaticType.UI): it relays every message and keeps the current page.
    /// </summary>
    public interface IUI : IStatic
    {
        /// <summary>
        /// The canvas scale factor.
        /// </summary>
        float K { get; }

        Transform Root { get; }

        Page CurrentPage { get; }
    }
}
