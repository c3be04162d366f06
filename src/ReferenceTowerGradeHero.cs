/*
 * Tower grade reference holding a resource price exposed as IPrice. The price travels as a nested
 * dictionary under "price": Serialize writes the price's own dictionary there, and Deserealize
 * builds a new ReferencePriceResource from it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	[System.Serializable]
	public class ReferenceTowerGradeHero : Reference
	{
		[SerializeField]
		private ReferencePriceResource price;

		public ReferenceTowerGradeHero(Dictionary<string, object> dictionary) : base(dictionary)
		{ }

		public IPrice Price { get { return price; } }

		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> dictionary = base.Serialize();
			dictionary["price"] = price.Serialize();
			return dictionary;
		}

		public override void Deserealize(Dictionary<string, object> dictionary)
		{
			base.Deserealize(dictionary);
			price = new ReferencePriceResource(dictionary.Extract<Dictionary<string, object>>("price"));
		}
	}
}
