using CyreLor;
using CyreLor.Duel;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The SNIPERDUEL game's first scene, the menu: the common services with the duel's profile and
    /// its rank, scene and weapon tables (the container's fields as the scene holds them), the
    /// shooter's battle services and hangar and the menu's start point, the scenes bundle with the
    /// arena (Resources/Scenes/Arena), and the bot dispatcher that arms the bots of each new room.
    /// </summary>
    public static class SniperDuelScene
    {
        public static GameObject Build()
        {
            SceneManager.BuildScenes = new[] { "Menu" };
            GameObject services = CommonScene.Build<ProfileSniperDuel, ReferencesContainerSniperDuel, GameManager>("SniperDuel");
            Prefabs.Fill(services.GetComponent<ReferencesContainerSniperDuel>(), Resources.Load<TextAsset>("Data/SniperDuel/ReferencesContainerSniperDuel").text);
            Prefabs.Fill(services.GetComponent<AssetBundlesLoader>(), "{\"bundles\": [" + CommonScene.Bundles + ", "
                + "{\"type\": \"SkinsUnits\", \"path\": \"duelists\"}, {\"type\": \"PickUps\", \"path\": \"pickups\"}, "
                + "{\"type\": \"Bonuses\", \"path\": \"bonuses\"}, "
                + "{\"type\": \"Scenes\", \"path\": \"scenes\", \"extension\": \".unity\"}]}");
            Prefabs.Build(Resources.Load<TextAsset>("Scenes/Shooter").text);
            Prefabs.Build(Resources.Load<TextAsset>("Scenes/Menu").text);
            // The level loader passes ToBattle on to the scene manager, which this scene holds.
            services.AddComponent<GameOrderLogic>();
            services.AddComponent<SingleConnector>();
            services.AddComponent<AIDispatcherSniperDuel>();
            new GameObject("Curtain").AddComponent<Curtain>().transform.position = new Vector3(0, 10, 0);
            return services;
        }
    }
}
