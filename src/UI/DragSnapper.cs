using UnityEngine;
using UnityEngine.UI;

namespace DORLERA.UI
{
    /// <summary>
    /// Scrolls a horizontal list of ItemCount equal items so that one item is in view: item 0 at
    /// the left end, the last item at the right end.
    /// </summary>
    public class DragSnapper : MonoBehaviour
    {
        [SerializeField] private ScrollRect scrollRect;

        public int ItemCount { get; set; }

        public void SetItem(int index)
        {
            if (ItemCount < 2)
            {
                scrollRect.horizontalNormalizedPosition = 0f;
                return;
            }

            index = Mathf.Clamp(index, 0, ItemCount - 1);
            scrollRect.horizontalNormalizedPosition = (float)index / (ItemCount - 1);
        }
    }
}
