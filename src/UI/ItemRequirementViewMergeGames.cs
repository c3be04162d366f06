/*
 * Displays one unit-level requirement: the unit's icon, loaded once in Initialize, and the
 * required level as text. UpdateItem can refresh that text from a new requirement, and SetValue
 * writes any text into the same label.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CyreLor.UI
{
    public class ItemRequirementViewMergeGames : UIBase, IUIItem
	{
		[SerializeField]
		private Image unitIcon;

		[SerializeField]
		private TextMeshProUGUI levelText;

        private RequirementUnitLevel requirement;

		private IPayer payer;

		#region Properties

		public int ID
		{
			get;
			set;
		}

		public UIItemType ItemType
		{
			get
			{
				return UIItemType.ItemRequirement;
			}
		}

		#endregion

		#region Functions
		public void DestroySelf()
		{
			Destroy(this.gameObject);
		}

		public void Initialize(object[] parameters)
		{
            requirement = parameters.Get<RequirementUnitLevel>(0);

			if (requirement.ReferenceUnit != null)
			{
				// Without a referenced unit, the object keeps its prefab name and no icon is
				// loaded.
				name = ItemType + "[" + requirement.ReferenceUnit.Id + "]";
			}

			payer = this.Instance<IProfileCommon>(StaticType.ProfileCommon);

			if (unitIcon != null && requirement.ReferenceUnit != null)
			{
				// The loaded sprite replaces the prefab's only when loading succeeds.
				Sprite loadSprite = ResourcesLoader.Load<Sprite>(requirement.GetIcon("hidden", string.Empty));

				if (loadSprite != null)
				{
					unitIcon.sprite = loadSprite;
				}
			}

			UpdateItem(requirement);
		}

        public void UpdateItem(RequirementUnitLevel newRequirement)
		{
			requirement = newRequirement;

			if (levelText != null)
			{
				// Only the level label depends on the requirement after Initialize; the icon is
				// not reloaded here.
				levelText.text = requirement.UnitLevel.ToString();
			}
		}

		public void SetValue(string value)
        {
			levelText.text = value;
        }

        public void Move(int index)
        {
        }

		#endregion
	}
}
