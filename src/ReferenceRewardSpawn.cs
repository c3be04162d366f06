using UnityEngine;
using System;
using System.Collections.Generic;

namespace CyreLor
{
	/// <summary>
	/// Награда за вывод кораблей в бой
	/// </summary>
	[Serializable]
	public class ReferenceRewardSpawn : ReferencePrice
	{
		/// <summary>
		/// Пустой конструктор
		/// </summary>
		public ReferenceRewardSpawn() : base(){}
		/// <summary>
		/// Конструктор по dictionary
		/// </summary>
		public ReferenceRewardSpawn(Dictionary<string, object> dictionary): base(dictionary) {}
		/// <summary>
		/// Тип цены
		/// </summary>
		public override string PriceType 
		{
			get {
				return "reward.spawn";
			}
		}
		/// <summary>
		/// Действия без списания и проверки
		/// </summary>
		public override void Do(IPayer payer, Action<bool> callback = null)
		{
			DataSlots slots = payer.GetDatas<DataSlots> (ReferenceType.Slots);
			// Adds launches, not hangar slots, though both live in DataSlots.
			slots.IncrementSpawns ((long)GetAmount (payer));
		}
		/// <summary>
		/// Вернуть награду
		/// </summary>
		public override void Return(IPayer payer)
		{
			Debug.LogError (Id + " Return!");
			DataSlots slots = payer.GetDatas<DataSlots> (ReferenceType.Slots);
			// Undoes Do by incrementing by the negated amount; the same GetAmount value must apply
			// at both calls.
			slots.IncrementSpawns (-(long)GetAmount (payer));
		}
	}
}
