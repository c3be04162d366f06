/*
 * Wraps a Toggle as an option value element whose value is 1 when on and 0 when off. Init sets the
 * starting state and then subscribes the UI. OnValueChange broadcasts OptionChanged with that 1 or
 * 0 and the option type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
  public class ItemOptionToggle : MonoBehaviour, IItemOptionElement
  {
    private Toggle toggle;
    private OptionType type = OptionType.None;
    private int id = -1;

    protected List<ISubscriber> subscribers = new List<ISubscriber>();

    #region Base Interfaces
    public UIItemType ItemType => UIItemType.ItemOptionElement;

    public void Initialize(params object[] parameters)
    {
      Init(parameters.Get<Transform>(0), parameters.Get<bool>(0), parameters.Get<OptionType>(0));

    }

    public void Init(Transform root, bool isOn, OptionType type)
    {
      this.type = type;

      // The Toggle must be on this same GameObject.
      toggle = gameObject.GetComponent<Toggle>();
      // isOn is set before the UI subscribes, so if the toggle's change event reaches
      // OnValueChange during setup, Event has no one to notify.
      toggle.isOn = isOn;

      AddSubscriber(StaticType.UI.Instance());
    }

    public float GetValue()
    {

      if (toggle != null) return toggle.isOn ? 1 : 0;
      Debug.LogError("[ItemOptionToggle] Error of Toggle get value! Toggle is null");
      return 0f;
    }

    public void SetValue(float value)
    {
      // Any non-zero value turns the toggle on, so 0.5 and -1 both mean on, and only exactly 0
      // turns it off.
      toggle.isOn = value == 0 ? false : true;
    }

    public void OnValueChange()
    {
      Event(Message.OptionChanged, GetValue(), type);
    }
    #endregion

    #region Subscribers

    public string Description { get => "[ItemOptionToggle] " + gameObject.name; set { } }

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

    /// <summary>
    /// Null subscribers are logged and skipped, and duplicates are kept out by Contains.
    /// </summary>
    public void AddSubscriber(ISubscriber subscribers)
    {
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
      // Subscribers are called in the order they were added, all with the same parameters.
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
