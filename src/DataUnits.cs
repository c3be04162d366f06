/*
 * Collection of unit data that indexes units by reference level and re-raises any unit's merge
 * through its own OnMerge. Both Load overloads subscribe every loaded unit after the base load, so
 * merges are forwarded from then on.
 */
using System;
using System.Collections.Generic;

namespace CyreLor {
	public class DataUnits : DataCollection {
		public Action OnMerge { get; set; }

		private Dictionary<long, DataUnit> itemsByLevel;

		public DataUnits() { }

		protected override ReferenceType ReferenceType => CyreLor.ReferenceType.Units;

		protected override Data Create(Dictionary<string, object> dictionary) =>
			new DataUnit(dictionary);

		protected override Data Create(IReference reference) => new DataUnit(
			Items.Count.ToString(), reference);

		/// <summary>
		/// Built once on first read; units added later are not included, and when two units share a
		/// level the last one is kept.
		/// </summary>
		public Dictionary<long, DataUnit> ItemsByLevel {
			get {
				if (itemsByLevel == null) {
					itemsByLevel = new Dictionary<long, DataUnit>();
					foreach (var unit in Items) {
						var dataUnit = (DataUnit)unit;
						itemsByLevel[dataUnit.Reference.Level] = dataUnit;
					}
				}

				return itemsByLevel;
			}
		}

		public override void Load(string key, Dictionary<string, object> data) {
			base.Load(key, data);

			foreach (var item in Items) {
				var dataUnit = (DataUnit)item;
				dataUnit.OnMerge += OnMergeMethod;
			}
		}

		public override void Load() {
			base.Load();

			foreach (var item in Items) {
				var dataUnit = (DataUnit)item;
				dataUnit.OnMerge += OnMergeMethod;
			}
		}

		private void OnMergeMethod() {
			OnMerge?.Invoke();
		}
	}
}
