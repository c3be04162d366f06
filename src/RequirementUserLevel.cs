using UnityEngine;
using System;
using System.Collections.Generic;

namespace CyreLor
{
	/// <summary>
	/// Необходимый уровень игрока
	/// </summary>
	[Serializable]
	public class RequirementUserLevel: Requirement
	{
		[SerializeField]
		private long level = 1;

		/// <summary>
		/// Конструктор по dictionary
		/// </summary>
		public RequirementUserLevel(Dictionary<string, object> dictionary): base (dictionary) {}
		/// <summary>
		/// Тип требования
		/// </summary>
		public override string RequirementType {
			get {
				return "requirement.userLevel";
			}
		}

		/// <summary>
		/// Проверить на соответствие условиям
		/// </summary>
		public override bool Check(IPayer payer) { 
			// True once the rank level reaches level, as in the base
			// Check in Requirement. Example: level 5 and rank 3 gives false.
			return ExtensionsBase.Instance<IRankSystem>(StaticType.RankSystem).Current.Level >= level;
		}

		/// <summary>
		/// Перевести в dictionary
		/// </summary>
		public override Dictionary<string , object> Serialize ()
		{
			Dictionary<string, object> dictionary = base.Serialize ();
			dictionary ["level"] = level;
			return dictionary;
		}
		/// <summary>
		/// Десериализовать из dictionary
		/// </summary>
		public override void Deserealize (Dictionary<string , object> dictionary)
		{
			base.Deserealize (dictionary);
			level = dictionary.Extract<long> ("level");

		}

	}
}
