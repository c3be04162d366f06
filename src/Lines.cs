using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Builds line renderers for aim and trajectory lines.
    /// </summary>
    public static class Lines
    {
        /// <summary>
        /// Adds a world-space line on a new child of parent.
        /// </summary>
        public static LineRenderer Create(Transform parent, int positionCount, Color startColor, Color endColor, int sortingOrder, float startWidth, float endWidth)
        {
            var go = new GameObject("Line");
            go.transform.SetParent(parent, false);

            var line = go.AddComponent<LineRenderer>();
            line.useWorldSpace = true;
            line.positionCount = positionCount;
            line.startColor = startColor;
            line.endColor = endColor;
            line.sortingOrder = sortingOrder;
            line.startWidth = startWidth;
            line.endWidth = endWidth;
            return line;
        }
    }
}
