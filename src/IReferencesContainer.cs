/*
 * Static container component that holds serialized reference collections and returns one by
 * ReferenceType, cast to the collection type the caller asks for. It registers under the
 * ReferencesContainer static type. GetRefs is virtual, so a subclass can answer more reference
 * types before falling back here.
 */
using CyreLor.EDITOR;
using UnityEngine;

namespace CyreLor {
    public class ReferencesContainerBase : StaticBehaviour, IReferencesContainer {

		[SerializeField]
		private ReferenceResources resources;

		[SerializeField]
		private ReferenceStrings strings;

		[SerializeField]
		private ReferencePurchases purchases;

		[SerializeField]
		private ReferenceBools bools;

		[SerializeField]
		private ReferenceLongs longs;

		public override StaticType StaticType {
			get {
				return CyreLor.StaticType.ReferencesContainer;
			}
		}

		/// <summary>
		/// Uses as, so a type argument that does not match the stored collection yields null, as
		/// does a type not listed.
		/// </summary>
		public virtual T GetRefs<T>( ReferenceType type ) where T : ReferenceCollection {
			switch (type) {
				case ReferenceType.Resources:
					return resources as T;
				case ReferenceType.Strings:
					return strings as T;
				case ReferenceType.Purchases:
					return purchases as T;
				case ReferenceType.Bools:
					return bools as T;
				case ReferenceType.Longs:
					return longs as T;
				default:
					return null;
			}
		}
    }

	public interface IReferencesContainer : IStatic {

		T GetRefs<T>( ReferenceType type ) where T : ReferenceCollection;
	}
}
