/*
 * Season reference carrying a quest-completion requirement, a gallery id, a default flag and a
 * purchase id. Serialize adds isDefault, purchaseId and galleryId to the base dictionary, and
 * Deserealize reads them back under the same keys, so both lists must stay in step. The
 * requirement is exposed only as IRequirement and is not part of the dictionary round trip.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	[System.Serializable]
	public class ReferenceSeason : Reference
	{
		[SerializeField]
		private RequirementQuestComplete requirement;
		[SerializeField]
		private int galleryId;
		[SerializeField]
		private bool isDefault;
		[SerializeField]
		private string purchaseId;

		public ReferenceSeason(Dictionary<string, object> dictionary) : base(dictionary)
		{ }
		
		/// <summary>
		/// The private setter leaves the gallery id read-only to other classes.
		/// </summary>
		public int GalleryId { get { return galleryId; } private set { galleryId = value; } }
		public bool IsDefault { get { return isDefault; } }
		public string PurchaseId { get { return purchaseId; } }

		public IRequirement Requirement { get { return requirement; } }

		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> dictionary = base.Serialize();
			dictionary["isDefault"] = isDefault;
			dictionary["purchaseId"] = purchaseId;
			dictionary["galleryId"] = galleryId;
			
			return dictionary;
		}

		public override void Deserealize(Dictionary<string, object> dictionary)
		{
			base.Deserealize(dictionary);
			isDefault = dictionary.Extract<bool>("isDefault");
			purchaseId = dictionary.Extract<string>("purchaseId");
			galleryId = dictionary.Extract<int>("galleryId");
		}
	}
}
