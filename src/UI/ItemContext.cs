using UnityEngine;

namespace CyreLor.UI
{
    /// <summary>
    /// Base of the context widgets that are pinned on screen over an object of the scene. It shows
    /// itself while it has a target and hides without one.
    /// </summary>
    public class ItemContext : UIBase
    {
        private Transform target;

        protected void SetTarget(Transform target)
        {
            this.target = target;
            gameObject.SetActive(target != null);
        }

        /// <summary>
        /// Follows the target through the main camera's viewport, scaled to the parent rect, as
        /// ItemContextPlayer does.
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (target == null || MainCamera == null)
            {
                return;
            }

            Vector2 position = target.position.From3DToUI(MainCamera, UI);
            Rect rect = ((RectTransform)transform.parent).rect;
            rectTransform.anchoredPosition = new Vector2(position.x * rect.width, position.y * rect.height);
        }

        protected virtual void OnDestroy()
        {
        }
    }
}
