/*
 * Extends the base player profile with hero data collections for units, roulettes, seasons, towers
 * and reward counters. The same five fields serve three paths. GetCollections appends them to the
 * base list, GetDatas hands one out by ReferenceType and defers other types to the base, and
 * Serialize and Deserealize store each one under a fixed key. Deserealize loads the base data
 * first, then each collection, and raises ProfileLoaded last, so listeners see fully loaded data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public class ProfileHero : ProfileBase
	{
		private DataUnitsHero units = new DataUnitsHero();
		private DataRoulettes roulettes = new DataRoulettes();
		private DataSeasons seasons = new DataSeasons();
		private DataTowersHero towers = new DataTowersHero();
		private DataRewardsCounter counterRewards = new DataRewardsCounter();

		protected override List<DataCollection> GetCollections()
		{
			List<DataCollection> datas = base.GetCollections();
			datas.Add(units);
			datas.Add(roulettes);
			datas.Add(seasons);
			datas.Add(towers);
			datas.Add(counterRewards);

			return datas;
		}

		public override T GetDatas<T>(ReferenceType type)
		{
			// A requested T that the matching field cannot be cast to comes back as null from the
			// as cast rather than throwing.
			switch(type)
			{
				case ReferenceType.Units:
					return units as T;
				case ReferenceType.Roulettes:
					return roulettes as T;
				case ReferenceType.Seasons:
					return seasons as T;
				case ReferenceType.Towers:
					return towers as T;
				case ReferenceType.CounterRewards:
					return counterRewards as T;
				default:
					return base.GetDatas<T>(type);
			}
		}

		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> data = base.Serialize();
			// These keys must match the names passed to Load in Deserealize, or saved data will
			// not be read back.
			data["units"] = units.Serialize();
			data["roulettes"] = roulettes.Serialize();
			data["seasons"] = seasons.Serialize();
			data["towers"] = towers.Serialize();
			data["counterRewards"] = counterRewards.Serialize();

			return data;
		}

		public override void Deserealize(Dictionary<string, object> data)
		{
			base.Deserealize(data);

			units.Load("units", data);
			roulettes.Load("roulettes", data);
			seasons.Load("seasons", data);
			towers.Load("towers", data);
			counterRewards.Load("counterRewards", data);

			Event(Message.ProfileLoaded);
		}
	}
}
