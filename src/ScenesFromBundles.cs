/*
 * Loads scenes from the Scenes asset bundle instead. Random picks come from every scene path in
 * that bundle, unknown paths get a new MapEntitySimple rather than aborting the request, and no
 * ToBattle event is sent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CyreLor.CONSOLE;

namespace CyreLor
{
    public class ScenesFromBundles : Scenes
    {
        protected override void LoadLevelMethod(string sceneName)
        {
            StaticType.AssetBundlesLoader.Instance<IAssetBundlesLoader>().LoadSceneFullPath(AssetBundleType.Scenes, sceneName);
        }

        public override string GetRandomMap()
        {
            return StaticType.AssetBundlesLoader.Instance<IAssetBundlesLoader>().GetAllScenesPath(AssetBundleType.Scenes).RandomElement();
        }

        protected override IMapEntity GetMapEntity(string path)
        {
            IMapEntity entity = null;
            // Looks up the path as given, while InitDictionary keys are lowercased, so a
            // mixed-case path misses and is added under its own case.
            if (!MapsDictionary.TryGetValue(path, out entity))
            {
                Debug.LogWarningFormat(this, "Scene by name '{0}' is not found!", path);
                entity = new MapEntitySimple(path);
                MapsDictionary[path] = entity;
            }
            return entity;
        }

        protected override void SendEventOnRequest(string sceneName, IMapEntity mapEntity)
        {
        }
    }
}
