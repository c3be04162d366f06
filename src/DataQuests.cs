/*
 * Collection of quest data under ReferenceType.Quests; ids for new quests come from the current
 * item count.
 */
namespace CyreLor {
	public class DataQuests : DataCollection {
		public DataQuests() { }

		protected override ReferenceType ReferenceType => CyreLor.ReferenceType.Quests;

		protected override Data Create(System.Collections.Generic.Dictionary<string, object> dictionary) => new DataQuest(dictionary);

		protected override Data Create(IReference reference) => new DataQuest(Items.Count.ToString(), reference);

		/// <summary>
		/// After the base load, each quest's Init runs with the common profile instance as its
		/// payer.
		/// </summary>
		public override void Load(System.Collections.Generic.Dictionary<string, object> data) {
			base.Load(data);
			foreach (var q in Items) {
				var dataQuest = (DataQuest)q;
				dataQuest.Init(ExtensionsBase.Instance<IProfileCommon>(StaticType.ProfileCommon));
			}
		}
	}
}
