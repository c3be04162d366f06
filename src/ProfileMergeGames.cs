/*
 * Holds every game data collection of a player profile. Each collection is created once with the
 * profile. GetCollections adds them to the base list. Deserealize loads each one from its key and
 * then calls Loaded. Serialize writes them back under the same keys, and GetDatas returns the
 * instance matching a ReferenceType.
 */
using System.Collections.Generic;

namespace CyreLor
{
	public class ProfileMergeGames : ProfileBase, IPayer
	{
		/// <summary>
		/// These instances live as long as the profile and are filled in place by Load, so objects
		/// returned by GetDatas stay the same objects after a reload.
		/// </summary>
		private DataSlots slots = new DataSlots();

		private DataUnits units = new DataUnits();
		private DataPermanentBonuses permanentBonuses = new DataPermanentBonuses();
		private DataTimeBonuses timeBonuses = new DataTimeBonuses();
		private DataRandomBonuses randomBonuses = new DataRandomBonuses();
		private DataActions actions = new DataActions();
		private DataTimeWarps timeWarps = new DataTimeWarps();
		private DataRoulettes roulettes = new DataRoulettes();
		private DataQuests quests = new DataQuests();
		private DataTops tops = new DataTops();
		private DataTutorials tutorials = new DataTutorials();
		private DataFeatures features = new DataFeatures();

		protected override List<DataCollection> GetCollections()
		{
			List<DataCollection> list = base.GetCollections();
			
			list.Add(timeBonuses);
			list.Add(units);
			list.Add(slots);
			list.Add(permanentBonuses);
			list.Add(randomBonuses);
			list.Add(actions);
			list.Add(timeWarps);
			list.Add(roulettes);
			list.Add(tops);
			list.Add(quests);
			list.Add(tutorials);
			list.Add(features);
			
			return list;
		}

		public override void Deserealize(Dictionary<string, object> data)
		{
			// The base profile is restored first. Loaded is called only after every collection has
			// loaded from its key.
			base.Deserealize(data);
			timeBonuses.Load("timeBonuses", data);
			units.Load("units", data);
			slots.Load("slots", data);
			permanentBonuses.Load("permanentBonuses", data);
			randomBonuses.Load("randomBonuses", data);
			actions.Load("actions", data);
			timeWarps.Load("timeWarps", data);
			roulettes.Load("roulettes", data);
			tops.Load("tops", data);
			quests.Load("quests", data);
			tutorials.Load("tutorials", data);
			features.Load("features", data);
			Loaded();
		}

		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> d = base.Serialize();
			// Each key must match the one read in Deserealize, or that collection loads empty. The
			// order of writes does not matter in a dictionary.
			d["slots"] = slots.Serialize();
			d["units"] = units.Serialize();
			d["permanentBonuses"] = permanentBonuses.Serialize();
			d["timeBonuses"] = timeBonuses.Serialize();
			d["randomBonuses"] = randomBonuses.Serialize();
			d["actions"] = actions.Serialize();
			d["timeWarps"] = timeWarps.Serialize();
			d["roulettes"] = roulettes.Serialize();
			d["quests"] = quests.Serialize();
			d["tops"] = tops.Serialize();
			d["tutorials"] = tutorials.Serialize();
			d["features"] = features.Serialize();
			return d;
		}

		public override T GetDatas<T>(ReferenceType type)
		{
			switch (type)
			{
				case ReferenceType.Slots:
					// The as cast returns null when T is not the type of the collection stored for
					// that ReferenceType.
					return slots as T;
				case ReferenceType.Units:
					return units as T;
				case ReferenceType.PermatentBonuses:
					return permanentBonuses as T;
				case ReferenceType.TimeBonuses:
					return timeBonuses as T;
				case ReferenceType.RandomBonuses:
					return randomBonuses as T;
				case ReferenceType.Actions:
					return actions as T;
				case ReferenceType.TimeWarps:
					return timeWarps as T;
				case ReferenceType.Roulettes:
					return roulettes as T;
				case ReferenceType.Quests:
					return quests as T;
				case ReferenceType.Tops:
					return tops as T;
				case ReferenceType.Tutorials:
					return tutorials as T;
				case ReferenceType.Features:
					return features as T;
				default:
					// Types not listed here fall through to the base profile.
					return base.GetDatas<T>(type);
			}
		}
	}
}
