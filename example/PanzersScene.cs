using CyreLor;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The PANZERS game's first scene: the common services with the panzers' profile and its rank
    /// and scene tables, the ship bundle beside the shared ones, and the ships loader with its
    /// hangar point.
    /// </summary>
    public static class PanzersScene
    {
        public static GameObject Build()
        {
            GameObject services = CommonScene.Build<ProfilePanzers, ReferencesContainerPanzers, GameManager>("Panzers");
            Prefabs.Fill(services.GetComponent<ReferencesContainerPanzers>(), Resources.Load<TextAsset>("Data/Panzers/ReferencesContainerPanzers").text);
            Prefabs.Fill(services.GetComponent<AssetBundlesLoader>(), "{\"bundles\": ["
                + "{\"type\": \"Scenes\", \"path\": \"scenes\", \"extension\": \".unity\"}, "
                + "{\"type\": \"WeaponsTextures\", \"path\": \"weaponstextures\", \"additionalPath\": \"weapons/\", \"extension\": \".png\"}, "
                + "{\"type\": \"SkinsUnits\", \"path\": \"ships\"}]}");
            GameObject loader = new GameObject("ShipsLoader");
            new GameObject("Hangar").transform.SetParent(loader.transform);
            Prefabs.Fill(loader.AddComponent<ShipsLoader>(), "{\"assetBundleType\": \"SkinsUnits\", \"unitPointBase\": \"Hangar\", \"baseController\": \"Animators/Hangar\"}");
            return services;
        }
    }
}
