/*
 * Wraps a Slider as an option value element and mirrors its value in a child Text as a whole
 * number. Init sets the range and starting value and then subscribes the UI. OnValueChange
 * broadcasts OptionChanged with the value and option type, then refreshes the label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
  public class ItemOptionSlider : MonoBehaviour, IItemOptionElement
  {
    private Slider slider;
    private OptionType type = OptionType.None;

    private int id = -1;

    protected List<ISubscriber> subscribers = new List<ISubscriber>();

    #region Base Interfaces
    public UIItemType ItemType => UIItemType.ItemOptionElement;


    public void Initialize(params object[] parameters)
    {
      Init(parameters.Get<Transform>(0), parameters.Get<float>(0), parameters.Get<float>(1), parameters.Get<float>(2), parameters.Get<OptionType>(0));
    }

    public void Init(Transform root, float min, float max, float value, OptionType type)
    {
      this.type = type;
      slider = gameObject.GetComponent<Slider>();

      // The range is set before the value because the Slider clamps its value to the current
      // range. Setting 50 while the old maximum is still 1 would store 1.
      slider.minValue = min;
      slider.maxValue = max;
      slider.value = value;

      SliderValue();

      // The UI subscribes last, so any change event fired during setup finds no subscribers.
      AddSubscriber(StaticType.UI.Instance());
    }

    public float GetValue()
    {
      if (slider != null) return slider.value; 
      Debug.LogError("[ItemOptionSlider] Error of Slider get value! Slider is null");
      return 0f;
    }

    public void SetValue(float value)
    {
      // The Slider clamps values outside minValue to maxValue before the label is refreshed.
      slider.value = value;
      SliderValue();
    }

    public void SliderValue()
    {
      // The label is truncated rather than rounded, so 7.9 shows as 7. Inactive Text children are
      // included in the search.
      if (slider != null) slider.GetComponentInChildren<Text>(true).text = ((int)slider.value).ToString();
    }

    public void OnValueChange()
    {
      Event(Message.OptionChanged, GetValue(), type);
      SliderValue();
    }
    #endregion

    #region Subscribers

    public string Description { get => "[ItemOptionSlider] " + gameObject.name; set { } }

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
    /// Null subscribers are logged and ignored, and duplicate subscribers are not added twice.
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
      // Each subscriber receives the same message and parameter array, in the order they were
      // added.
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
