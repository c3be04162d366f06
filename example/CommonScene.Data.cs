using System.Reflection;
using CyreLor;
using UnityEngine;

namespace Example
{
    public static partial class CommonScene
    {
        /// <summary>
        /// Files, the game's reference container and its profile. Each serialized table of the
        /// container (a ReferenceCollection field) is read, as the scene would hold it, from
        /// Resources/Data/&lt;game&gt;/&lt;field&gt;.json, else Resources/Data/Common/&lt;field&gt;.json,
        /// through the table class's own Dictionary constructor.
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
                    if (typeof(ReferenceCollection).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(references, Table(field.FieldType, field.Name, game));
                    }
                }
            }
            services.AddComponent<TProfile>();
        }

        /// <summary>
        /// A table with no data file is left empty.
        /// </summary>
        public static ReferenceCollection Table(System.Type type, string name, string game)
        {
            TextAsset data = Resources.Load<TextAsset>("Data/" + game + "/" + name) ?? Resources.Load<TextAsset>("Data/Common/" + name);
            if (data == null)
            {
                return (ReferenceCollection)System.Activator.CreateInstance(type);
            }
            return (ReferenceCollection)System.Activator.CreateInstance(type, JsonHelper.FromJSON(data.text));
        }
    }
}
