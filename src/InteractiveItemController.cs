using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Marks an item lying in the scene that the player can point at; InteractiveItemDetector
    /// reports the hovered one to the UI.
    /// </summary>
    public class InteractiveItemController : MonoBehaviour
    {
    }
}
