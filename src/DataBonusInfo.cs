/*
 * Points at one bonus data item by type and id. GetBonus looks the item up on first use and caches
 * it. Init subscribes to the item's change event so that changes are passed on through OnChanged.
 */
using System;
using UnityEngine;

namespace CyreLor
{
	[Serializable]
	public class DataBonusInfo
	{
		[SerializeField]
		private string id = "permanentBonuses.trackEarning";

		[SerializeField]
		private ReferenceType type = ReferenceType.PermatentBonuses;

		private Data data;

		public Action OnChanged { set; get; }

		public float GetBonus(SettingName settingName)
		{
			if (data == null)
				data = ExtensionsBase.GetData<Data>(type, id);

			return data.GetBonus(settingName);
		}

		public void Init()
		{
			// This lookup is separate from the cached data field, so Init can be called before or
			// after GetBonus.
			Data dataCaseUpdater = ExtensionsBase.GetData<Data>(type, id);
			dataCaseUpdater.OnChangedItem += OnChangedData;
		}

		private void OnChangedData()
		{
			if(OnChanged != null)
				OnChanged();
		}
	}
}
