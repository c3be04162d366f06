using UnityEngine;
using System.Collections.Generic;

namespace CyreLor
{
	/// <summary>
	/// Стоимость ресурсом, зависящая от другой ссылки
	/// </summary>
	public class ReferencePriceDependence : ReferencePriceResource
	{
		[SerializeField]
		private ReferenceType dependenceReferenceType = ReferenceType.Units;
		[SerializeField]
		private string dependenceReferenceId = "units.ship001";

		/// <summary>
		/// Конструктор по dictionary
		/// </summary>
		public ReferencePriceDependence(Dictionary<string, object> dictionary): base(dictionary) {}
		/// <summary>
		/// Пустой конструктор
		/// </summary>
		public ReferencePriceDependence () : base () {}
		/// <summary>
		/// Тип зависимости
		/// </summary>
		public ReferenceType DependenceReferenceType {
			get {
				return dependenceReferenceType;
			}
			set {
				dependenceReferenceType = value;
			}
		}
		/// <summary>
		/// Id зависимости
		/// </summary>
		public string DependenceReferenceId {
			get {
				return dependenceReferenceId;
			}
			set {
				dependenceReferenceId = value;
			}
		}
		/// <summary>
		/// Перевести в dictionary
		/// </summary>
		public override Dictionary<string, object> Serialize ()
		{
			Dictionary<string, object> dictionary = base.Serialize ();
			// The type is stored as long so it round-trips with Extract<long> in Deserealize.
			dictionary["dependenceReferenceType"] = (long)dependenceReferenceType;
			dictionary["dependenceReferenceId"] = dependenceReferenceId;
			return dictionary;
		}
		/// <summary>
		/// Десериализовать из dictionary
		/// </summary>
		public override void Deserealize (Dictionary<string , object> dictionary)
		{
			base.Deserealize (dictionary);
			// Both keys must be present; the dictionary constructor runs base.Deserealize, which
			// reaches this override.
			dependenceReferenceType = (ReferenceType)dictionary.Extract<long> ("dependenceReferenceType");
			dependenceReferenceId = dictionary.Extract<string> ("dependenceReferenceId");		
		}

	}
}
