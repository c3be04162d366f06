/*
 * Extends the base profile with a persistent weapons collection. The collection is included in the
 * collections list, loaded from and serialized to the "weapons" key, and returned for
 * ReferenceType.Weapons data requests.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class ProfileSniperDuel : ProfileBase
    {
        #region Private fields
        
        private DataWeapons weapons = new DataWeapons();

        #endregion
    
        #region ProfileBase overrides

        protected override List<DataCollection> GetCollections()
        {
            var collections = base.GetCollections();

            collections.Add(weapons);
            
            return collections;
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            
            weapons.Load("weapons", data);

            // Subscribed after Load, so changes raised during Load itself do not reach OnChanged.
            weapons.OnChangedCollection += OnChanged;
            
            // Raised last, once weapons are loaded, so handlers can read them.
            Event(Message.ProfileLoaded);
        }
        
        public override T GetDatas<T>(ReferenceType type)
        {
            switch (type)
            {
                case ReferenceType.Weapons:
                    return weapons as T;
            }

            return base.GetDatas<T>(type);
        }
        
        public override Dictionary<string, object> Serialize()
        {
            var output = base.Serialize();

            output["weapons"] = weapons.Serialize();

            return output;
        }
        #endregion
    
    }

}
