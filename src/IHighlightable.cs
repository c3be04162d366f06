using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// An object that can be highlighted in its team colour.
    /// </summary>
    public interface IHighlightable
    {
        int Team { get; }

        void On(Color color);
        void Off();
    }
}
