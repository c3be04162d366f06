/*
 * Shows one map entry as an icon, a three-line caption and an availability toggle. Any change to
 * the toggle is written back to the map entity.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
  public class ItemMap : UIBase, IUIItem
  {
    private IMapEntity mapEntity;

    [SerializeField] private Image image;
    [SerializeField] private Toggle toggle;
    [SerializeField] private Text title;

    /// <summary>
    /// The ID always comes from the map entity and assignments are discarded, so reading it before
    /// Initialize has stored an entity fails.
    /// </summary>
    public int ID { get => mapEntity.ID; set { } }

    public UIItemType ItemType => UIItemType.ItemMap;

    public void DestroySelf()
    {
      Destroy(gameObject);
    }

    public void Initialize(params object[] parameters)
    {
      mapEntity = parameters.Get<IMapEntity>(0);

      // A missing entity leaves the image, title and toggle untouched.
      if (mapEntity == null) return;

      if (image != null ) image.sprite = mapEntity.IconSprite;
      // The rank line comes from the global rank system's current rank, not from the map entity.
      if (title != null) title.text = string.Format(
        "{0}: {1}\n{2}: {3}\n{4}: {5}",
        "label_CodeName".Translate().ToUpper(),
        mapEntity.Name.Translate(),
        "label_Location".Translate().ToUpper(),
        mapEntity.Location.Translate(),
        "label_Rank".Translate().ToUpper(),
        StaticType.RankSystem.Instance<IRankSystem>().Current.Name.Translate()
        );
      if (toggle != null)
      {
        toggle.isOn = mapEntity.IsAvailable;
        // The listener is attached after isOn is set, so the initial assignment does not write
        // back to IsAvailable.
        toggle.onValueChanged.AddListener(OnValueChanged);
      }
    }

    private void OnValueChanged(bool value)
    {
      mapEntity.IsAvailable = value;
    }

    public void Move(int index)
    {

    }
  }
}
