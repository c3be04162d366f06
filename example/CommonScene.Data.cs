using System.Collections.Generic;
using System.Reflection;
using CyreLor;
using UnityEngine;

namespace Example
{
    public static partial class CommonScene
    {
        /// <summary>
        /// Files, the game's reference container and its profile. Each serialized table of the
        /// container (a ReferenceCollection field) is read, as the scene would hold it, from the
        /// rows of Resources/Data/Common/&lt;field&gt;.json and then of
        /// Resources/Data/&lt;game&gt;/&lt;field&gt;.json (a game row with a shared id updates it).
        /// </summary>
        static partial void AddData<TProfile, TReferences>(GameObject services, string game)
            where TProfile : ProfileBase
            where TReferences : ReferencesContainerBase
        {
            services.AddComponent<Files>();
            TReferences references = services.AddComponent<TReferences>();
            for (System.Type type = typeof(TReferences); type != typeof(StaticBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    ReferenceCollection table = typeof(ReferenceCollection).IsAssignableFrom(field.FieldType) ? Table(field.FieldType, field.Name, game) : null;
                    if (table != null)
                    {
                        field.SetValue(references, table);
                    }
                }
            }
            services.AddComponent<TProfile>();
            // A game whose tables hold ranks holds the rank system that reads them.
            if (references.GetRefs<ReferenceRanks>(ReferenceType.Ranks)?.Items.Count > 0)
            {
                services.AddComponent<RankSystem>();
            }
        }

        /// <summary>
        /// The table built by its class's Deserealize (as the editor builds it), then
        /// stored and read back by the serializer (as the scene holds it). Null when there is no
        /// data file: the field keeps the empty table that the serializer gave it.
        /// </summary>
        public static ReferenceCollection Table(System.Type type, string name, string game)
        {
            Dictionary<string, object> data = Read("Common", name);
            Dictionary<string, object> own = game == "Common" ? null : Read(game, name);
            if (data == null || own == null)
            {
                data = data ?? own;
            }
            else
            {
                ((List<object>)data["items"]).AddRange((List<object>)own["items"]);
            }
            if (data == null)
            {
                return null;
            }
            ReferenceCollection table = Stored(type, null);
            table.Deserealize(data);
            return Stored(type, table);
        }

        /// <summary>
        /// A new table as the serializer reads it back from the stored form of source (of a new
        /// table when null): no null lists, strings or serializable objects, no caches.
        /// </summary>
        private static ReferenceCollection Stored(System.Type type, object source)
        {
            object table = System.Activator.CreateInstance(type, true);
            JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(source ?? table), table);
            return (ReferenceCollection)table;
        }

        private static Dictionary<string, object> Read(string folder, string name)
        {
            TextAsset data = Resources.Load<TextAsset>("Data/" + folder + "/" + name);
            return data == null ? null : JsonHelper.FromJSON(data.text);
        }
    }
}
