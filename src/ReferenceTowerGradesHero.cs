/*
 * Collection of tower grade references. Unlike the parameterless sibling collections, its
 * constructor passes a dictionary to the base. Items lazily creates an empty backing list and
 * returns it converted to IReference, Save replaces that list, and CreateItem builds one grade
 * from a dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	[System.Serializable]
	public class ReferenceTowerGradesHero : ReferenceCollection
	{
		[SerializeField]
		private List<ReferenceTowerGradeHero> items;

		public ReferenceTowerGradesHero(Dictionary<string, object> dictionary) : base(dictionary)
		{ }

		public override List<IReference> Items
		{
			get
			{
				if(items == null)
				{
					items = new List<ReferenceTowerGradeHero>();
				}

				return items.Convert<IReference, ReferenceTowerGradeHero>();
			}
		}

		public void SetList(List<ReferenceTowerGradeHero> list)
		{
			items = list;
		}

		public override void Save(List<IReference> list)
		{
			items = list.Convert<ReferenceTowerGradeHero, IReference>();
		}

		public override IReference CreateItem(Dictionary<string, object> dictionary)
		{
			return new ReferenceTowerGradeHero(dictionary);
		}
	}
}
