using System.IO;
using CyreLor;
using CyreLor.CONSOLE;
using UnityEngine;

namespace Example
{
    public static partial class CommonScene
    {
        /// <summary>
        /// The ad networks, started here as nothing in the code calls IADS.Init; analytics, remote
        /// settings, vibration, screenshots, the resources and asset-bundle loaders, and the
        /// developer console on its own object.
        /// </summary>
        static partial void AddServices(GameObject services)
        {
            const string placements = "{\"placementsList\": [{\"placementId\": \"rewardedVideo\"}, {\"placementId\": \"video\", \"type\": \"Interstial\"}]}";
            services.AddComponent<AdsManager>().Init();
            AdsAdmob admob = services.AddComponent<AdsAdmob>();
            Prefabs.Fill(admob, placements);
            admob.Init();
            AdsFacebook facebook = services.AddComponent<AdsFacebook>();
            Prefabs.Fill(facebook, placements);
            facebook.Init();
            services.AddComponent<AnalitycsBase>();
            services.AddComponent<AmplitudeAPI>();
            services.AddComponent<UnityRemoteSettingsAPI>();
            services.AddComponent<VibrationSystem>();
            services.AddComponent<ScreenshotMaker>();
            services.AddComponent<ResourcesLoader>();
            InstallBundles();
            AssetBundlesLoader bundles = services.AddComponent<AssetBundlesLoader>();
            Prefabs.Fill(bundles, "{\"debug\": false, \"bundles\": [" + Bundles + "]}");
            Prefabs.Build("{\"name\": \"Console\", \"components\": [{\"type\": \"RealtimeConsole\", "
                + "\"fields\": {\"hints\": [{\"cheat\": \"Slomo\", \"values\": [\"0.5\", \"1\"]}]}}]}", services.transform);
        }

        /// <summary>
        /// The bundles that every game loads; a game's scene lists its own after them (a game that
        /// goes to battle, its scenes bundle with its battle maps).
        /// </summary>
        internal const string Bundles = "{\"type\": \"WeaponsTextures\", \"path\": \"weaponstextures\", \"additionalPath\": \"weapons/\", \"extension\": \".png\"}";

        /// <summary>
        /// The bundles that ship with the game (StreamingAssets) are in the device's bundle folder,
        /// where AssetBundlesLoader reads them, as after their first download.
        /// </summary>
        private static void InstallBundles()
        {
            string folder = Path.Combine(Application.persistentDataPath, "assetbundles");
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(Application.streamingAssetsPath))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
            }
        }
    }
}
