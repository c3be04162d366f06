using CyreLor;
using CyreLor.UI;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The shooter's first scene: the common services with the shooter's profile and tables, then
    /// the battle services, the hangar and a small battle map (Resources/Scenes/Shooter); the
    /// bundle loader also reads the soldiers and skins (SkinsUnits) and the weapons (PickUps).
    /// </summary>
    public static class ShooterScene
    {
        public static void Build()
        {
            GameObject services = CommonScene.Build<ProfileSniperDuel, ReferencesContainerSniperDuel, GameManager>("Shooter");
            Prefabs.Fill(services.GetComponent<AssetBundlesLoader>(), "{\"bundles\": [" + CommonScene.Bundles + ", "
                + "{\"type\": \"SkinsUnits\", \"path\": \"skinsunits\"}, {\"type\": \"PickUps\", \"path\": \"pickups\"}]}");
            Prefabs.Build(Resources.Load<TextAsset>("Scenes/Shooter").text);
            // The level loader passes ToBattle on to the scene manager, which this scene holds.
            services.AddComponent<GameOrderLogic>();
            // The shooter's menu and battle items (shop cards, slots, rows) are its own views.
            Prefabs.Set(services.AddComponent<ItemsFactory>(), "pathToItems", "UI/Shooter/Items");
        }
    }
}
