/*
 * Names a row container after its index in the hierarchy, for example Row[2] from int parameter 0.
 * Apart from that, it only reports its item type and destroys its GameObject on request.
 */
using System;
using UnityEngine;

namespace CyreLor.UI
{
    public class ItemSlotsRowMergeGames : UIBase, IUIItem
    {
        public int ID
        {
            get { throw new System.NotImplementedException(); }
            set { throw new System.NotImplementedException(); }
        }

        public UIItemType ItemType
        {
            get
            {
                return UIItemType.ItemSlotsRow;
            }
        }

        public void AddSlot()
        {
        }

        public void DestroySelf()
        {
            Destroy(this.gameObject);
        }

        public void Initialize(object[] parameters)
        {
            this.name = $"Row[{parameters.Get<int>(0)}]";
        }

        public void Move(int index)
        {
            throw new System.NotImplementedException();
        }
    }
}
