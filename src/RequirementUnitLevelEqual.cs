using UnityEngine;
using System;
using System.Collections.Generic;

namespace CyreLor
{
	/// <summary>
	/// Необходимый уровень апгрейда корабля, но только одного
	/// </summary>
	[Serializable]
	public class RequirementUnitLevelEqual : RequirementUnitLevel
	{
		/// <summary>
		/// Конструктор по dictionary
		/// </summary>
		public RequirementUnitLevelEqual(Dictionary<string, object> dictionary): base (dictionary) {}
		/// <summary>
		/// Тип требования
		/// </summary>
		public override string RequirementType {
			get {
				return "requirement.unitLevelEqual";
			}
		}
		/// <summary>
		/// Проверить на соответствие условиям
		/// </summary>
		public override bool Check(IPayer payer)
		{
			if (DataUnit != null) {
				// Met only when this unit is owned and the next unit is not, that is, this is the
				// highest owned unit.
				if (DataUnit.OwnNumber == 0) {
					return false;
				}
				DataUnit next = DataUnit.NextUnit;
				if (next != null) {
					return next.OwnNumber == 0;
				}
				// With no next unit, owning this one is enough.
				return true;
			}
			return false;
		}
		/// <summary>
		/// Обновить данные
		/// </summary>
		public override void Update(IPayer payer)
		{

		}

	}
}
