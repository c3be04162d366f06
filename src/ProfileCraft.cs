/*
 * Adds a cube collection to the base profile. It is loaded from and saved under the cubes key and
 * returned for the Cubes type; every other type goes to the base profile.
 */
using System.Collections.Generic;

namespace CyreLor
{
	public class ProfileCraft : ProfileBase
	{
        private DataCubes cubes = new DataCubes();

        protected override List<DataCollection> GetCollections()
        {
            List<DataCollection> collections = base.GetCollections();
            collections.Add(cubes);
            return collections;
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            // Cubes are loaded after the base data and before Loaded is called, so anything
            // reacting to the load already sees them.
            cubes.Load("cubes", data);
            Loaded();
        }

        public override T GetDatas<T>(ReferenceType type)
        {
            switch (type)
            {
                case ReferenceType.Cubes: return cubes as T;
            }
            return base.GetDatas<T>(type);
        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = base.Serialize();
            data["cubes"] = cubes.Serialize();
            return data;
        }
	}
}
