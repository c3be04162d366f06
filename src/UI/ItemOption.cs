/*
 * Represents one option in a settings menu and hosts a child value element, such as a dropdown,
 * slider, toggle or textbox, that does the actual editing. Init registers the UI as a subscriber,
 * positions the item, and configures the child from the option entity's type and value range.
 * ChangeParameter and OnClick send an OptionSave message with this item to every subscriber.
 * SetOptionValue and GetOptionValue pass values through to the child element.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



namespace CyreLor.UI
{
  [System.Serializable]
  public class ItemOption : UIBase, IItemOption
  {
    [SerializeField] private int id = 0;
    [SerializeField] private Text title = null;
    [SerializeField] private Image icon = null;
    [SerializeField] private Image border = null;

    private IItemOptionElement uiElement;

    private OptionsGroupType groupType = OptionsGroupType.Empty;
    private OptionType optionType = OptionType.None;

    private List<ISubscriber> subscribers = new List<ISubscriber>();



    public OptionsGroupType GroupType => groupType;
    public OptionType OptionItemType => optionType;

    #region Item UI
    public int ID { get => id; set => id = value; }
    public UIItemType ItemType => UIItemType.ItemOption;
    /// <summary>
    /// Name reads and writes the GameObject's name.
    /// </summary>
    public string Name { get => base.name; set => base.name=value; }

    public void Active(bool enable)
    {
      gameObject.SetActive(enable);
      // Reads the element's value and writes it straight back, so the child refreshes whatever it
      // displays, such as a slider label or a dropdown caption, each time the item is shown.
      if (enable) SetOptionValue(GetOptionValue());
    }
    #endregion

    #region Subscribers

    public string Description { get => "[ItemOption] " + gameObject.name; set { } }

    public List<ISubscriber> Subscribers
    {
      get
      {
        if (subscribers == null) subscribers = new List<ISubscriber>();
        return subscribers;
      }
    }

    public void AddSubscriber( ISubscriber subscribers)
    {
      if (!this.subscribers.Contains(subscribers)) this.subscribers.Add(subscribers);
    }

    public void RemoveSubscriber(ISubscriber observer)
    {
      subscribers.Remove(observer);
    }

    public void Event(Message type, params object[] parameters)
    {
      for (int i = 0; i < subscribers.Count; i++) subscribers[i].Reaction(type, parameters);
    }
    #endregion
    #region Base Interfaces
    public void Initialize(params object[] parameters)
    {

      Init(parameters.Get<int>(0), parameters.Get<int>(1), parameters.Get<string>(0), parameters.Get<string>(1), parameters.Get<string>(2), parameters.Get<IOptionEntity>(0));
    }

    public void Move(int index)
    {
      float x = 0, y = 0;

      // Items are laid out in a row with a 12-unit gap. For example, with Width 100, index 2 is
      // placed at x = 224.
      x = index * (Width + 12f);

      rectTransform.anchoredPosition = new Vector3(x, y, 0);
    }

    public void DestroySelf()
    {
      Destroy(gameObject);
    }
    #endregion


    public void SetOptionValue(OptionEntity optionEntity)
    {
      // Entities whose type differs from this item's type are ignored, so one entity can be
      // offered to many items and only the matching one updates.
      if (optionEntity.Type == OptionItemType) SetOptionValue(optionEntity.Value.current);
    }

    private void Init(int index, int id, string name, string sprite, string title, IOptionEntity option)
    {
      // The subscriber is added before the null-option check, so even an item without an option
      // still reports OptionSave.
      AddSubscriber(StaticType.UI.Instance());
      Move(index);
      this.id = id;
      Name = name;
      this.title.text = title;

      // An empty sprite name keeps the icon from the prefab.
      if (sprite != string.Empty) icon.sprite = ResourcesLoader.Load<Sprite>("Textures/OptionItems/" + sprite);

      if(option == null)
      {
        Debug.Log("[ItemOption] incoming option is nullable!!!!!");
        return;
      }

      optionType = option.Type;
      groupType = option.GroupType;
      // The true argument also searches inactive children. The final flag, true when current is
      // non-zero, is the bool that a toggle element reads.
      uiElement = GetComponentInChildren<IItemOptionElement>(true);
      uiElement.Initialize(transform, option.Value.min, option.Value.Max, option.Value.current, option.Type, option.Value.current != 0);
    }

    void OnDestroy()
    {
      
    }

    public float GetOptionValue()
    {
      return uiElement.GetValue();
    }

    public void SetOptionValue(float value)
    {
      uiElement.SetValue(value);
    }

    public void ChangeParameter()
    {
      Event(Message.OptionSave, this);
    }

    public void OnClick()
    {
      ChangeParameter();
    }
  }
}
