/*
 * Option element that displays a text value in a child Text. Init records this GameObject as the
 * text box, writes the starting string and subscribes the UI. Like the other elements, it
 * broadcasts OptionChanged through its subscriber list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
  public class ItemOptionTextbox : MonoBehaviour, IItemOptionElement
  {
    private GameObject textBox;
    private OptionType type = OptionType.None;
    private int id = -1;

    protected List<ISubscriber> subscribers = new List<ISubscriber>();

    #region Base Interfaces
    public UIItemType ItemType => UIItemType.ItemOptionElement;

    public void Initialize(params object[] parameters)
    {
      Init(parameters.Get<Transform>(0), parameters.Get<string>(0), parameters.Get<OptionType>(0));
    }

    public void Init(Transform root, string value, OptionType type)
    {
      this.type = type;

      // The text box is this element's own GameObject, so SetText searches its children.
      textBox = gameObject;
      SetText(value);

      // The subscriber is added after the starting text is written.
      AddSubscriber(StaticType.UI.Instance());
    }

    public float GetValue()
    {

      return 0;
      }

    void SetText(string text)
    {
      // Without the includeInactive flag, only an active Text child is found.
      textBox.GetComponentInChildren<Text>().text = text;
    }

    public void SetValue(float value)
    {

    }

    public void OnValueChange()
    {
      // The message carries whatever GetValue returns, which here is 0, so subscribers learn the
      // option type but not the text.
      Event(Message.OptionChanged, GetValue(), type);
    }
    #endregion

    #region Subscribers

    public string Description { get => "[ItemOptionTextbox] " + gameObject.name; set { } }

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
    /// A null subscriber is logged and ignored, and the Contains check keeps each subscriber in the
    /// list once.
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

    /// <summary>
    /// The null check only matters if the list field has been cleared. The lazy Subscribers getter
    /// rebuilds it in the same way.
    /// </summary>
    public void Event(Message type, params object[] parameters)
    {
      if (subscribers == null)
      {
        Debug.LogError("[ItemOptionDropDown] subscribers is null in Event for " + gameObject.name);
        return;
      }
      // Notification follows insertion order.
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
