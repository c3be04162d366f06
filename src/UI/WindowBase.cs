using UnityEngine;

namespace CyreLor.UI
{
    /// <summary>
    /// The class Window Base.
    /// </summary>
    public class WindowBase : Window
    {
    }
}
