using CyreLor;
using CyreLor.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The shooter's first scene, the menu: the common services with the shooter's profile and
    /// tables, then the battle services and the hangar (Resources/Scenes/Shooter), which stay
    /// across scene loads, and the menu's start point (Resources/Scenes/Menu). The bundle loader
    /// also reads the soldiers and skins (SkinsUnits), the weapons (PickUps), the bonuses (Bonuses)
    /// and the battle map (Scenes: Resources/Scenes/Main), which the scene manager loads on going
    /// to battle.
    /// </summary>
    public static class ShooterScene
    {
        public static void Build()
        {
            SceneManager.BuildScenes = new[] { "Menu" };
            GameObject services = CommonScene.Build<ProfileSniperDuel, ReferencesContainerSniperDuel, GameManager>("Shooter");
            Prefabs.Fill(services.GetComponent<AssetBundlesLoader>(), "{\"bundles\": [" + CommonScene.Bundles + ", "
                + "{\"type\": \"SkinsUnits\", \"path\": \"skinsunits\"}, {\"type\": \"PickUps\", \"path\": \"pickups\"}, "
                + "{\"type\": \"Bonuses\", \"path\": \"bonuses\"}, "
                + "{\"type\": \"Scenes\", \"path\": \"shooterscenes\", \"extension\": \".unity\"}]}");
            Prefabs.Build(Resources.Load<TextAsset>("Scenes/Shooter").text);
            Prefabs.Build(Resources.Load<TextAsset>("Scenes/Menu").text);
            // The level loader passes ToBattle on to the scene manager, which this scene holds.
            services.AddComponent<GameOrderLogic>();
            // The shooter's menu and battle items (shop cards, slots, rows) are its own views.
            Prefabs.Set(services.AddComponent<ItemsFactory>(), "pathToItems", "UI/Shooter/Items");
        }
    }
}
