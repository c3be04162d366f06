using UnityEngine;
using System;
using System.Collections.Generic;

namespace CyreLor
{
	/// <summary>
	/// Награда за место в хангаре
	/// </summary>
	[Serializable]
	public class ReferenceRewardSlot : ReferencePrice
	{
		/// <summary>
		/// Пустой конструктор
		/// </summary>
		public ReferenceRewardSlot() : base(){}
		/// <summary>
		/// Конструктор по dictionary
		/// </summary>
		public ReferenceRewardSlot(Dictionary<string, object> dictionary): base(dictionary) {}
		/// <summary>
		/// Иконка
		/// </summary>
		public override string Icon {
			get {
				return base.Icon;
			}
		}
		/// <summary>
		/// Тип цены
		/// </summary>
		public override string PriceType {
			get {
				return "reward.slot";
			}
		}
		/// <summary>
		/// Действия без списания и проверки
		/// </summary>
		public override void Do(IPayer payer, Action<bool> callback = null)
		{
			DataSlots slots = payer.GetDatas<DataSlots> (ReferenceType.Slots);
			// The amount is cast to long, so any fraction is dropped.
			slots.IncrementSlots ((long)GetAmount (payer));
		}
		/// <summary>
		/// Вернуть награду
		/// </summary>
		public override void Return(IPayer payer)
		{
			DataSlots slots = payer.GetDatas<DataSlots> (ReferenceType.Slots);
			// Undoes Do by adding the same amount negated; GetAmount must give the same value at
			// both calls for this to cancel.
			slots.IncrementSlots (-(long)GetAmount (payer));
		}

	}
}
