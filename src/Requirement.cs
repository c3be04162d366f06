using UnityEngine;
using System;
using System.Collections.Generic;

namespace CyreLor
{
	/// <summary>
	/// Базовое требование
	/// </summary>
	[Serializable]
	public abstract class Requirement : ReferenceIcon, IRequirement
	{
		/// <summary>
		/// Конструктор по dictionary
		/// </summary>
		public Requirement (Dictionary<string,object> dictionary): base (dictionary) {}

		public abstract string RequirementType { get; }

		public virtual string Description { get; set; }

		/// <summary>
		/// Получить описание состояния
		/// </summary>
		public virtual string Text(IPayer payer) 
		{
			return string.Empty;
		}

		/// <summary>
		/// Проверить на соответствие условиям
		/// </summary>
		public virtual bool Check(IPayer payer)
		{
			return true;
		}

		/// <summary>
		/// Обновить данные
		/// </summary>
		public virtual void Update(IPayer payer)
		{

		}
		/// <summary>
		/// Получить % выполнения
		/// </summary>
		public virtual double Percent(IPayer payer)
		{
			// By default a requirement reports fully complete.
			return 1;
		}
		/// <summary>
		/// Получить количество плюшек
		/// </summary>
		public virtual double Count(IPayer payer)
		{
			return 0;
		}


		/// <summary>
		/// Перевести в dictionary
		/// </summary>
		public override Dictionary<string , object> Serialize ()
		{
			Dictionary<string, object> dictionary = base.Serialize ();
			dictionary["requirementType"] = RequirementType;
			// Every requirement is tagged type 6 in its dictionary.
			dictionary["type"] = 6L;
			return dictionary;
		}
		/// <summary>
		/// Десериализовать из dictionary
		/// </summary>
		public override void Deserealize (Dictionary<string , object> dictionary)
		{
			base.Deserealize (dictionary);
		}

	}
}
