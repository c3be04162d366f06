using CyreLor;
using CyreLor.Purchasing;
using CyreLor.UI;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The HERO game's first scene: the common services with the hero's profile, tables and game
    /// manager, then the store listener that sells the skins and the items factory. The hero's own
    /// tables keep most of an entry (requirement, purchase, grades, rewards) in serialized fields
    /// only, so they are filled as the scene holds them, from Resources/Data/Hero/&lt;field&gt;.json.
    /// The hero's items are its own prefabs (its ItemSkinInformer is not the crowd's), so its
    /// factory reads Resources/UI/Hero/Items/ItemType/.
    /// </summary>
    public static class HeroScene
    {
        private static readonly string[] tables = { "units", "roulettes", "advertisements", "seasons", "counterRewards", "towers" };

        public static GameObject Build()
        {
            GameObject services = CommonScene.Build<ProfileHero, ReferencesContainerHero, GameManager>("Hero");
            foreach (string table in tables)
            {
                Prefabs.Fill(services.GetComponent<ReferencesContainerHero>(), "{\"" + table + "\": " + Resources.Load<TextAsset>("Data/Hero/" + table).text + "}");
            }
            services.AddComponent<InAppListener>();
            Prefabs.Set(services.AddComponent<ItemsFactory>(), "pathToItems", "UI/Hero/Items");
            return services;
        }
    }
}
