/*
 * Wraps a single Toggle so that callers can mark this item on or off through On.
 */
using CyreLor.UI;
using UnityEngine;
using UnityEngine.UI;



namespace CyreLor.UI
{
  public class ItemFrag : UIBase, IItemFrag
  {
    [SerializeField] private Toggle toggle = null;

    public int ID { get; set ; }
    public UIItemType ItemType => UIItemType.ItemFrag;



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

    public void On(bool value)
    {
      // toggle is not null-checked, so it must be assigned before On is called.
      toggle.isOn = value;
    }
  }
}
