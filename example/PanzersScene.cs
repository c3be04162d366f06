using CyreLor;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The PANZERS game's first scene: the common services with the panzers' profile and its rank
    /// and scene tables, the ship bundle beside the shared ones, then the battle services, the
    /// ships loader with its hangar and a bay to sail (Resources/Scenes/Panzers).
    /// </summary>
    public static class PanzersScene
    {
        public static GameObject Build()
        {
            GameObject services = CommonScene.Build<ProfilePanzers, ReferencesContainerPanzers, GameManager>("Panzers");
            Prefabs.Fill(services.GetComponent<ReferencesContainerPanzers>(), Resources.Load<TextAsset>("Data/Panzers/ReferencesContainerPanzers").text);
            Prefabs.Fill(services.GetComponent<AssetBundlesLoader>(), "{\"bundles\": [" + CommonScene.Bundles + ", "
                + "{\"type\": \"SkinsUnits\", \"path\": \"ships\"}]}");
            Prefabs.Build(Resources.Load<TextAsset>("Scenes/Panzers").text);
            // The level loader passes ToBattle on to the scene manager, which this scene holds.
            services.AddComponent<GameOrderLogic>();
            return services;
        }
    }
}
