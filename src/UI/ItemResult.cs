/*
 * Displays one result statistic as an upper-cased label and a value string, stacked vertically by
 * index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
  public class ItemResult : UIBase, IUIItem
  {
    [SerializeField] private int id = 0;
    [SerializeField] private Text label = null;
    [SerializeField] private Text value = null;

    [SerializeField] private StatisticParameter parameter = StatisticParameter.None;


    public int ID { get => id; set => id = value; }
    public StatisticParameter Parameter => parameter;

    public UIItemType ItemType => UIItemType.ItemResult;


    public void Initialize(params object[] parameters)
    {
    
    }

    public void Move(int index)
    {
      Vector3 p = Vector3.zero;

      // Rows stack downward one Height apart. For example, Height 40 puts index 3 at y = -120.
      p.y = -index * Height;
      rectTransform.anchoredPosition = p;
    }

    public void DestroySelf()
    {
      Destroy(gameObject);
    }

    public void Set(string value)
    {
      // The label is the enum member's name in upper case and is rewritten on every Set call.
      label.text = parameter.ToString().ToUpper();
      this.value.text = value;
    }
  }
}
