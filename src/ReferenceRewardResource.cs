using UnityEngine;
using System;
using System.Collections.Generic;

namespace CyreLor
{
	/// <summary>
	/// Награда в ресурсах
	/// </summary>
	[Serializable]
	public class ReferenceRewardResource : ReferencePrice
	{
		/// <summary>
		/// Конструктор по dictionary
		/// </summary>
		public ReferenceRewardResource(Dictionary<string, object> dictionary): base (dictionary) {}
		/// <summary>
		/// Пустой конструктор
		/// </summary>
		public ReferenceRewardResource () : base () {}
		/// <summary>
		/// Тип цены
		/// </summary>
		public override string PriceType {
			get {
				return "reward.resource";
			}
		}
		/// <summary>
		/// Клонировать
		/// </summary>
		public ReferenceRewardResource Clone() {
			// Copies by a round trip through Serialize, so only serialized fields carry over.
			return new ReferenceRewardResource(Serialize());
		}
		/// <summary>
		/// Действия без списания и проверки
		/// </summary>
		public override void Do(IPayer payer, Action<bool> callback = null)
		{
			// A reward with no resource id grants nothing and does not log.
			if (ResourceId.IsNullOrEmpty())
				return;
			
			// A missing collection or item is logged and the grant is skipped instead of throwing.
			DataResources resources = payer.GetDatas<DataResources> (ResourceType);
			if (resources == null) {
				Debug.LogError ("Data Resources is NULL: " + ResourceType);
				return;
			}
			DataResource resource = resources.GetItem<DataResource> (ResourceId);			
			if (resource == null) {
				Debug.LogError ("Data Resources is NULL: " + ResourceType + "=>" + ResourceId);
				return;
			}

			// The callback is never invoked here.
			resource.Increment (GetAmount (payer));
		}
	}
}
