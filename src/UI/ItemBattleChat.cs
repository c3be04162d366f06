/*
 * Fills one battle chat row with performer, action and victim texts colored by team, plus an
 * optional weapon icon and a headshot icon. Initialize unpacks its parameter array and hands the
 * values to Init. Init picks the three colors, shows or hides the icons, writes the texts, and
 * finally calls Move with the row index.
 */
using System.Collections.Generic;
using CyreLor.UI;
using UnityEngine;
using UnityEngine.UI;



namespace CyreLor.UI
{
  public class ItemBattleChat : UIBase, IUIItem
  {
    [SerializeField] private int id = 0;
    [SerializeField] private Text performerText = null;
    [SerializeField] private Text actionText = null;
    [SerializeField] private Text victimText = null;
    [SerializeField] private Color[] colors = null;

    [SerializeField] private Image headShotIcon = null;
    [SerializeField] private Image weaponIcon = null;

    public int ID { get => id; set => id = value; }
    public UIItemType ItemType => UIItemType.ItemBattleChat;



    public void Initialize(params object[] parameters)
    {
      // The three strings are passed in a fixed order: Get<string> index 0 is the performer, 1 is
      // the victim and 2 is the action. The int is the team, the Sprite is the weapon and the bool
      // is the headshot flag.
      Init(0, parameters.Get<string>(0), parameters.Get<string>(1), parameters.Get<string>(2), parameters.Get<int>(0), parameters.Get<Sprite>(0), parameters.Get<bool>(0));
    }

    public void Move(int index)
    {
    }



    public void DestroySelf()
    {
      Destroy(gameObject);
    }

    private void Init(int index, string performer, string victim, string action, int team, Sprite weapon = null, bool isHeadShot = false)
    {
      Debug.LogWarningFormat("Init: {0}; {1}; {2}; {3}; {4}", performer, victim, action, team, isHeadShot);

      // The performer gets colors[team], the action gets white, and the victim gets the other
      // team's color. For example, team 0 uses colors[0] and colors[1], while team 1 (or any
      // non-zero team) uses colors[1] and colors[0], so colors needs at least two entries.
      List<Color> textColors = new List<Color> { colors[team], Color.white, colors[team == 0 ? 1 : 0] };

      for (int i = 0; i < textColors.Count; i++) textColors[i] = new Color(textColors[i].r, textColors[i].g, textColors[i].b, 1f / index);

      if (weapon != null && weaponIcon != null)
      {
        weaponIcon.sprite = weapon;
        weaponIcon.gameObject.SetActive(true);
      }
      else if (weaponIcon != null)
      {
        // Reached when weapon is null and weaponIcon is assigned.
        weaponIcon.gameObject.SetActive(false);
      }

      // headShotIcon is used without a null check, so it must be assigned in the inspector.
      headShotIcon.gameObject.SetActive(isHeadShot);

      performerText.text = performer.FormatString("color:" + textColors[0].ToHex());
      // The action text is shown only for the connected and disconnected labels, but its text is
      // still written for every action.
      actionText.gameObject.SetActive(action == "label_connected" || action == "label_disconnected");
      actionText.text = " " + action.Translate().FormatString("color:" + textColors[1].ToHex()) + " ";
      victimText.text = victim.FormatString("color:" + textColors[2].ToHex());

      Debug.Log("Item: " + performerText.text + " initialized!", this);

      Move(index);

    }
  }
}
