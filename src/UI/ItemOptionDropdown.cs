/*
 * Wraps a Dropdown as an option value element whose value is the selected index. Init fills the
 * options, selects the starting index and subscribes the UI. OnValueChange then broadcasts
 * OptionChanged with the index and option type to every subscriber.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
  public class ItemOptionDropdown : MonoBehaviour, IItemOptionElement
  {
    private Dropdown dropdown;
    private OptionType type = OptionType.None;
    private int id = -1;

    protected List<ISubscriber> subscribers = new List<ISubscriber>();

    #region Base Interfaces
    public UIItemType ItemType => UIItemType.ItemOptionElement;

    public float GetValue()
    {
      if (dropdown != null)
      {
        // Reading the value also copies the selected option's text into itemText as a side effect.
        dropdown.itemText.text = dropdown.options[dropdown.value].text;
        return dropdown.value;
      }
      Debug.LogError("[ItemOptionDropdown] Error of Dropdown get value! Dropdown is null");
      return 0f;
    }

    public void SetValue(float value)
    {
      // Values outside 0 to Count-1 are ignored. In-range values are truncated, so 1.7 selects
      // option 1.
      if (value >= 0 && value < dropdown.options.Count)
      {
        dropdown.itemText.text = dropdown.options[(int)value].text;
        dropdown.value = (int)value;
        // RefreshShownValue updates the caption to show the new selection.
        dropdown.RefreshShownValue();
      }
    }

    public void OnValueChange()
    {
      // The message carries the index as a float, followed by the option type.
      Event(Message.OptionChanged, GetValue(), type);
      dropdown.itemText.text = dropdown.options[(int)GetValue()].text;

    }

    public void Initialize(params object[] parameters)
    {
      Init(parameters.Get<Transform>(0), parameters.Get<List<object>>(0), parameters.Get<int>(0), parameters.Get<OptionType>(0));

    }

    public void Init(Transform root, List<object> values, int index, OptionType type)
    {
      this.type = type;
      // The Dropdown must be on this same GameObject; a child is not searched.
      dropdown = gameObject.GetComponent<Dropdown>();

      List<string> items = new List<string>();
      for (int i = 0; i < values.Count; i++) items.Add(values[i].ToString());

      // AddOptions appends to any options already on the Dropdown. The value is set only
      // afterwards so that the index refers to the filled list.
      dropdown.AddOptions(items);
      dropdown.value = index;

      // The subscriber is added after the value is set, so if the dropdown's change event reaches
      // OnValueChange during setup, Event finds an empty list and nothing is broadcast.
      AddSubscriber(StaticType.UI.Instance());
    }
    #endregion

    #region Subscribers

    public string Description { get => "[ItemOptionDropdown] " + gameObject.name; set { } }

    public List<ISubscriber> Subscribers
    {
      get
      {
        if (subscribers == null) subscribers = new List<ISubscriber>();
        return subscribers;
      }
    }
    public OptionType Type { get => type; set => type = value; }
    public int ID { get => id; set => id = value; }

    public void AddSubscriber(ISubscriber subscribers)
    {
      // A null subscriber is logged and skipped, and a subscriber already in the list is not added
      // a second time.
      if (subscribers == null)
      {
        Debug.Log("[ItemOptionElement] subscribers is null in addSubscriber!!!");
        return;
      }
      if (!this.subscribers.Contains(subscribers)) this.subscribers.Add(subscribers);
    }

    public void RemoveSubscriber(ISubscriber observer)
    {
      subscribers.Remove(observer);
    }

    public void Event(Message type, params object[] parameters)
    {
      if (subscribers == null)
      {
        Debug.LogError("[ItemOptionDropDown] subscribers is null in Event for " + gameObject.name);
        return;
      }
      // Subscribers are notified in the order they were added.
      for (int i = 0; i < subscribers.Count; i++) subscribers[i].Reaction(type, parameters);
    }
    #endregion
    #region Base Interfaces

    public void Move(int index)
    {

    }

    public void DestroySelf()
    {
      Destroy(gameObject);
    }
    #endregion
  }
}
