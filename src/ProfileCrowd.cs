/*
 * Extends the base profile with unit and quest collections: they join the base collection list,
 * load from and save under the units and quests keys, and GetDatas returns them for their
 * reference types. Deserealize calls Loaded only after both collections are filled.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class ProfileCrowd : ProfileBase
    {
        private DataUnitsCrowd units = new DataUnitsCrowd();
        private DataQuests quests = new DataQuests();

        protected override List<DataCollection> GetCollections()
        {
            var collections = base.GetCollections();

            collections.Add(units);
            collections.Add(quests);

            return collections;
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);

            units.Load("units", data);
            quests.Load("quests", data);

            Loaded();
        }

        public override Dictionary<string, object> Serialize()
        {
            var data = base.Serialize();

            data["units"] = units.Serialize();
            data["quests"] = quests.Serialize();

            return data;
        }

        /// <summary>
        /// Other types go to the base; a T that does not match the stored collection gives null
        /// through as.
        /// </summary>
        public override T GetDatas<T>(ReferenceType type)
        {
            switch (type)
            {
                case ReferenceType.Units:
                    return units as T;
                case ReferenceType.Quests:
                    return quests as T;
                default:
                    return base.GetDatas<T>(type);
            }
        }
    }
}
