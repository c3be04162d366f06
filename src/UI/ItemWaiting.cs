/*
 * A placeholder list item with only an ID and a type tag; initializing and moving do nothing, and
 * DestroySelf removes its object.
 */
using UnityEngine;

namespace CyreLor.UI
{
    public class ItemWaiting : UIBase, IUIItem
    {
        #region IUIItem
        public int ID { get; set; }

        public UIItemType ItemType
        {
            get => UIItemType.ItemWaiting;
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(params object[] parameters)
        {
        }

        public void Move(int index)
        {
        }
        #endregion
    }
}
