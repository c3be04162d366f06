using UnityEngine;
using System;
using System.Collections.Generic;

namespace CyreLor
{
	/// <summary>
	/// Цена ресурса с геометрической прогрессией
	/// </summary>
	[Serializable]
	public class ReferencePriceGeometryProgression : ReferencePriceDependence
	{
		[SerializeField]
		private double q;

		/// <summary>
		/// Конструктор по dictionary
		/// </summary>
		public ReferencePriceGeometryProgression (Dictionary<string, object> dictionary) : base (dictionary)
		{
		}
		/// <summary>
		/// Пустой конструктор
		/// </summary>
		public ReferencePriceGeometryProgression () : base ()
		{
		}
		/// <summary>
		/// Тип цены
		/// </summary>
		public override string PriceType {
			get {
				return  "price.resource.geometryProgression";
			}
		}
		/// <summary>
		/// Получить величину цены для пользователя
		/// </summary>
		public override double GetAmount (IPayer payer)
		{
			// Price is base amount times q raised to the dependence value, rounded to a whole
			// number. Example: base 100, q 1.5, dependence 2 gives 100 * 2.25 = 225.
			return (base.GetAmount (payer) * Math.Pow (q, payer.GetDependence (DependenceReferenceType, DependenceReferenceId))).Round (0);
		}
		/// <summary>
		/// Перевести в dictionary
		/// </summary>
		public override Dictionary<string , object> Serialize ()
		{
			Dictionary<string, object> dictionary = base.Serialize ();
			// Only q is added here; the dependence fields and base price come from base.Serialize.
			dictionary["q"] = q;
			return dictionary;
		}
		/// <summary>
		/// Десериализовать из dictionary
		/// </summary>
		public override void Deserealize (Dictionary<string , object> dictionary)
		{
			base.Deserealize (dictionary);
			q = dictionary.Extract<double> ("q");		
		}

	}
}
