/*
 * Shows one resource's icon and formatted amount and keeps the amount current through the
 * resource's change event. Initialize swaps which resource is observed, and OnDestroy detaches the
 * handler. Either button runs the OnClick callback and, when the resource defines a page, requests
 * that page and plays a click sound.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
  public class ItemResource : UIBase, IUIItem
  {
    private DataResource resource;

    [SerializeField] private Image image;
    [SerializeField] private TextMeshProUGUI value;
    [SerializeField] private Button button;
    [SerializeField] private Button buttonMain;
    [SerializeField, SoundMixerSelector(SoundMixer.UI)] private int soundButtonClick = 11;

    public System.Action OnClick { get; set; }
    /// <summary>
    /// ID is always 0, and assignments are ignored.
    /// </summary>
    public int ID { get => 0; set  {}}
    public UIItemType ItemType => UIItemType.ItemResource;

    public void DestroySelf()
    {
      Destroy(gameObject);
    }

    public void Initialize(params object[] parameters)
    {
      // Detaches from any previously observed resource so that re-initializing does not leave the
      // old resource calling OnChanged.
      if(resource != null) resource.OnChangedItem -= OnChanged;

      resource = parameters.Get<DataResource>(0);

      if (resource == null) return;

      name = "ItemResource [" + resource.ReferenceId + "]";

      resource.OnChangedItem += OnChanged;
      // Called once immediately so the current amount is shown without waiting for a change.
      OnChanged();

      if (image != null) image.sprite = ResourcesLoader.Load<Sprite>(resource.Reference.Icon);
      if (button != null) button.gameObject.SetActive(resource.Reference.PageOnClick != Page.None);
      // The int parameter sets this item's order among its siblings.
      transform.SetSiblingIndex(parameters.Get<int>(0));
    }

    private void Start()
    {
      // Start runs once, so each button gets a single listener however often Initialize is called.
      if (button != null) button.onClick.AddListener(OnClickButton);
      if (buttonMain != null) buttonMain.onClick.AddListener(OnClickButton);
    }

    private void OnDestroy()
    {
      // Without this, the resource would keep calling OnChanged on a destroyed item.
      if (resource != null) resource.OnChangedItem -= OnChanged;
    }

    private void OnChanged()
    {
      if (value != null) value.text = resource.Value.ToFormatNumber();
    }

    private void OnClickButton()
    {
      if (OnClick != null) OnClick();
      // The callback always runs, but the page request and click sound happen only when the
      // resource defines a page.
      if (resource.Reference.PageOnClick != Page.None)
      {
        StaticType.UI.Reaction(Message.RequestPage, resource.Reference.PageOnClick);
        StaticType.Sounds.Instance<ISounds>().Play(soundButtonClick);
      }

    }

    public void Move(int index)
    {
    
    }
  }
}
