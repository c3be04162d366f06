using CyreLor;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The PANZERS game's first scene, the menu: the common services with the panzers' profile and
    /// its rank and scene tables, the ship bundle and the scenes bundle with the bay to sail
    /// (Resources/Scenes/Bay) beside the shared ones, then the battle services, the ships loader
    /// and its hangar (Resources/Scenes/Panzers) and the menu's start point (Resources/Scenes/Menu).
    /// </summary>
    public static class PanzersScene
    {
        public static GameObject Build()
        {
            SceneManager.BuildScenes = new[] { "Menu" };
            GameObject services = CommonScene.Build<ProfilePanzers, ReferencesContainerPanzers, GameManager>("Panzers");
            Prefabs.Fill(services.GetComponent<ReferencesContainerPanzers>(), Resources.Load<TextAsset>("Data/Panzers/ReferencesContainerPanzers").text);
            Prefabs.Fill(services.GetComponent<AssetBundlesLoader>(), "{\"bundles\": [" + CommonScene.Bundles + ", "
                + "{\"type\": \"SkinsUnits\", \"path\": \"ships\"}, {\"type\": \"Scenes\", \"path\": \"panzersscenes\", \"extension\": \".unity\"}]}");
            Prefabs.Build(Resources.Load<TextAsset>("Scenes/Panzers").text);
            Prefabs.Build(Resources.Load<TextAsset>("Scenes/Menu").text);
            // The level loader passes ToBattle on to the scene manager, which this scene holds.
            services.AddComponent<GameOrderLogic>();
            return services;
        }
    }
}
