using UnityEngine;
using System;
using System.Collections.Generic;

namespace CyreLor
{
	/// <summary>
	/// Необходимый уровень апгрейда корабля
	/// </summary>
	[Serializable]
	public class RequirementUnitLevel : Requirement
	{
		/// <summary>
		/// Resolved lazily by unitLevel and not serialized; a changed unitLevel is not picked up
		/// once cached.
		/// </summary>
		[NonSerialized]
		ReferenceUnit referenceUnit = null;
		DataUnit dataUnit = null;

		[SerializeField]
		private long unitLevel = 1;

		/// <summary>
		/// Конструктор по dictionary
		/// </summary>
		public RequirementUnitLevel(Dictionary<string, object> dictionary): base (dictionary) {}
		/// <summary>
		/// Тип требования
		/// </summary>
		public override string RequirementType {
			get {
				return "requirement.unitLevel";
			}
		}
		/// <summary>
		/// Уровень юнита
		/// </summary>
		public long UnitLevel
		{
			get {
				return unitLevel;
			}
		}
		/// <summary>
		/// Спрайт иконки
		/// </summary>
		public override string Icon {
			get {
				if (ReferenceUnit == null) {
					// Falls back to a lock icon when no unit exists at unitLevel.
					return "UI/Icons/Icon_lock";
				}
				return ReferenceUnit.IconHidden;
			}
		}
		/// <summary>
		/// Эталон указанного юнита
		/// </summary>
		public ReferenceUnit ReferenceUnit
		{
			get {
				if (referenceUnit == null) {
					// A failed lookup leaves the field null, so the lookup is retried on the next
					// read.
					if(!ExtensionsBase.GetRefs<ReferenceUnits>(ReferenceType.Units).ItemsByLevel.TryGetValue(unitLevel, out referenceUnit)) {					
					}
				}
				return referenceUnit;
			}
		}
		/// <summary>
		/// Данные указанного юнита
		/// </summary>
		public DataUnit DataUnit
		{
			get {
				if (dataUnit == null) {
					if(!ExtensionsBase.GetDatas<DataUnits>(ReferenceType.Units).ItemsByLevel.TryGetValue(unitLevel, out dataUnit)) {					
					}
				}
				return dataUnit;
			}
		}
		/// <summary>
		/// Проверить на соответствие условиям
		/// </summary>
		public override bool Check(IPayer payer)
		{
			// Met when at least one such unit is owned, or the unit is level 1 or below and counts
			// as always available.
			return (DataUnit != null && (DataUnit.OwnNumber > 0 ||  DataUnit.Reference.Level <= 1));
		}
		/// <summary>
		/// Обновить данные
		/// </summary>
		public override void Update(IPayer payer)
		{

		}
		/// <summary>
		/// Перевести в dictionary
		/// </summary>
		public override Dictionary<string, object> Serialize ()
		{
			Dictionary<string, object> dictionary = base.Serialize ();
			dictionary ["unitLevel"] = unitLevel;
			return dictionary;
		}
		/// <summary>
		/// Десериализовать из dictionary
		/// </summary>
		public override void Deserealize (Dictionary<string , object> dictionary)
		{
			base.Deserealize (dictionary);
			unitLevel = dictionary.Extract<long> ("unitLevel");

		}

	}
}
