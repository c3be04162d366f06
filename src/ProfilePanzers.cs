/*
 * Extends the base profile only by sending ProfileLoaded once base deserialization finishes. Data
 * lookup and serialization pass straight through to the base class.
 */
using System.Collections.Generic;
using CyreLor;
using UnityEngine;

namespace CyreLor
{
    public class ProfilePanzers : ProfileBase
    {

       

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            // Sent after base.Deserealize returns, so listeners that react to ProfileLoaded find
            // the data already loaded.
            Event(Message.ProfileLoaded);
        }

        public override T GetDatas<T>(ReferenceType type)
        {
          
                return base.GetDatas<T>(type);
           
        }
        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = base.Serialize(); 
            
            return data;
        }

    }
}
