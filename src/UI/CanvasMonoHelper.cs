/*
 * Adjusts the canvas once, at Start, for the device's safe area. The rect is made shorter by 1.5
 * times the safe area's vertical offset. When the scaler uses constant pixel size, its scale
 * factor is recomputed against the reference resolution, from the remaining height in portrait or
 * from the screen width otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasMonoHelper : UIBase
    {
        [SerializeField] private CanvasScaler canvasScaler = null;
        [SerializeField] private bool portrait = true;
        [SerializeField] private Vector2 referenceResolution = new Vector2(1080, 1920);
        
        protected override void Awake()
        {
            base.Awake();
        }

        private void Start()
        {
            // Runs only once, so a later change of safe area or orientation is not applied.
            ApplySafeArea();
        }

        private static Vector2 lastSafeArea = Vector2.zero;

        private void ApplySafeArea()
        {
            var safeArea = Screen.safeArea;
            var pos = safeArea.position;

            var size = rectTransform.sizeDelta;
            // For example, a safe area starting at y = 40 shortens the rect by 60, so a
            // sizeDelta.y of 0 becomes -60.
            size.y = size.y - Mathf.Abs((pos.y * 1.5f));

            rectTransform.sizeDelta = size;

            if (canvasScaler != null && canvasScaler.uiScaleMode == CanvasScaler.ScaleMode.ConstantPixelSize)
            {
                // For example, Screen.height 2400, sizeDelta.y -60 and a scale factor of 1 give
                // 2340, and 2340 / 1920 = 1.21875 becomes the new factor.
                var createdHeight = Screen.height - Mathf.Abs(rectTransform.sizeDelta.y * canvasScaler.scaleFactor);
                canvasScaler.scaleFactor = (portrait) ? createdHeight / referenceResolution.y : (Screen.width - rectTransform.anchorMin.x) / referenceResolution.x;
            }
        }
    }
}
