/*
 * Unit reference carrying a quest-completion requirement, a unit type string, a gallery id, a
 * default flag, a sprite and a purchase id. Serialize adds only isDefault to the base dictionary,
 * and Deserealize reads back only that key. The other fields come from Unity serialization and are
 * exposed through read-only properties, with GalleryId's setter kept private.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	[System.Serializable]
	public class ReferenceUnitHero : Reference
	{
		[SerializeField]
		private RequirementQuestComplete requirement;
		[SerializeField]
		private string typeUnit = string.Empty;
		[SerializeField]
		private int galleryId;
		[SerializeField]
		private bool isDefault;
		[SerializeField]
		private Sprite unitSprite;
		[SerializeField]
		private string purchaseId;

		public ReferenceUnitHero(Dictionary<string, object> dictionary) : base(dictionary)
		{ }

		public int GalleryId { get { return galleryId; } private set { galleryId = value; } }
		public bool IsDefault { get { return isDefault; } }
		public Sprite UnitSprite { get { return unitSprite; } }
		public string PurchaseId { get { return purchaseId; } }

		public string TypeUnit { get { return typeUnit; } }
		public IRequirement Requirement { get { return requirement; } }

		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> dictionary = base.Serialize();
			dictionary["isDefault"] = isDefault;
			
			return dictionary;
		}

		public override void Deserealize(Dictionary<string, object> dictionary)
		{
			base.Deserealize(dictionary);
			isDefault = dictionary.Extract<bool>("isDefault");
		}
	}
}
