using UnityEngine;
using System;
using System.Collections.Generic;

namespace CyreLor
{
	/// <summary>
	/// Цена ресурса из таблицы
	/// </summary>
	[Serializable]
	public class ReferencePriceTable : ReferencePriceDependence
	{
		[SerializeField]
		private long[] amounts;

		/// <summary>
		/// Пустой конструктор
		/// </summary>
		public ReferencePriceTable () : base ()
		{
		}
		/// <summary>
		/// Конструктор по dictionary
		/// </summary>
		public ReferencePriceTable (Dictionary<string, object> dictionary) : base (dictionary)
		{
		}
		/// <summary>
		/// Получить величину цены для пользователя
		/// </summary>
		public override  double GetAmount(IPayer payer)
		{
			long level = payer.GetDependence (DependenceReferenceType, DependenceReferenceId);
			// An empty table prices everything at zero.
			if (amounts.Length == 0) {
				return 0;
			} else if (level < 0) {
				return amounts [0];
			} else if (level >= amounts.Length) {
				return amounts [amounts.Length-1];
			} else {
				return amounts [level];
			}
		}

	}
}
