/*
 * Collection of weapon data under ReferenceType.Weapons that can return a random weapon or the one
 * in use.
 */
namespace CyreLor {
	public class DataWeapons : DataCollection {
		public DataWeapons() { }

		protected override ReferenceType ReferenceType => CyreLor.ReferenceType.Weapons;

		/// <summary>
		/// Picks any item at random, whether owned or not.
		/// </summary>
		public IWeaponEntity Random {
			get { return (IWeaponEntity)Items.RandomElement<Data>().Reference; }
		}

		/// <summary>
		/// Returns the first weapon marked as used, or null when none is.
		/// </summary>
		public IWeaponEntity Current {
			get {
				foreach (var item in Items) {
					var dataWeapon = (DataWeapon)item;
					if (dataWeapon.Used) {
						return dataWeapon.Reference;
					}
				}

				return null;
			}
		}

		protected override Data Create(System.Collections.Generic.Dictionary<string, object> dictionary) => new DataWeapon(dictionary);

		protected override Data Create(IReference reference) => new DataWeapon(Items.Count.ToString(), reference);
	}
}
