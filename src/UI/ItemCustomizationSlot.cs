/*
 * Shows the current item of one customization slot by name, with next and previous buttons that
 * step through the slot. Initialize must run first, because it stores the slot that every later
 * method reads and attaches the button listeners.
 */
using CyreLor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
  public class ItemCustomizationSlot : UIBase, IItemCustomizationSlot
  {
    [SerializeField] Text currentItem = null;
    [SerializeField] Button nextButton = null;
    [SerializeField] Button previousButton = null;

    private ICustomizationSlot slot;

    public int ID { get; set; }

    public UIItemType ItemType => UIItemType.ItemCustomizationSlot;



    public void DestroySelf()
    {
      Destroy(gameObject);
    }

    public void Initialize(params object[] parameters)
    {
      slot = parameters.Get<ICustomizationSlot>(0);

      UpdateInfo();

      if (nextButton != null) nextButton.onClick.AddListener(NextButtonClick);
      if (previousButton != null) previousButton.onClick.AddListener(PreviousButtonClick);

    }

    public void UpdateInfo()
    {
      // Nothing changes when the label is unassigned or the slot has no current item, so the
      // previous name stays on screen.
      if (currentItem != null && slot.CurrentItem != null) currentItem.text = slot.CurrentItem.Name;
    }

    void NextButtonClick()
    {
      // Passes a step of +1 to the slot, then refreshes the label; PreviousButtonClick does the
      // same with -1.
      slot.Next(1);
      UpdateInfo();
    }

    void PreviousButtonClick()
    {
      slot.Next(-1);
      UpdateInfo();
    }

    public void Move(int index)
    {

    }
  }
}
