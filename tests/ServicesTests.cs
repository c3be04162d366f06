using System.Collections.Generic;
using System.IO;
using CyreLor;
using CyreLor.CONSOLE;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class ServicesTests
    {
        /// <summary>The analytics service, keeping what it is sent.</summary>
        private class Analytics : AmplitudeAPI
        {
            public readonly List<string> Sent = new List<string>();
            public override StaticType StaticType => StaticType.Analitycs;
            public override void SendEvent(string eventName, Dictionary<string, object> data) => Sent.Add(eventName + " " + string.Join(",", data.Values));
            public override void SendADS(string eventName, Dictionary<string, object> data) => Sent.Add(eventName);
        }

        private class Listener : ISubscriber
        {
            public readonly List<string> Heard = new List<string>();
            public string Description => "listener";
            public void Reaction(Message message, params object[] parameters) => Heard.Add(message + " " + string.Join(",", parameters));
        }

        private static IAssetBundlesLoader Bundles => StaticType.AssetBundlesLoader.Instance<IAssetBundlesLoader>();

        private static string Console => Play.Do("show Services/Console");

        [Fact]
        public void AdNetworkStart()
        {
            Play.Start("mergegames");
            Assert.True(StaticType.AdsManager.Instance<IADS>().AdAvailable("rewardedVideo"));
            Assert.True(StaticType.AdsAdmob.Instance<IADS>().AdAvailable("rewardedVideo"));
            Assert.True(StaticType.AdsFacebook.Instance<IADS>().AdAvailable("video"));
        }

        [Fact]
        public void AdAvailabilityReloadsAMissingPlacement()
        {
            Play.Start("mergegames");
            IADS admob = StaticType.AdsAdmob.Instance<IADS>();
            Assert.False(admob.AdAvailable("bonus"));
            Assert.True(admob.AdAvailable("bonus"));
            IADS facebook = StaticType.AdsFacebook.Instance<IADS>();
            Assert.False(facebook.AdAvailable("bonus"));
            Host.Frame();
            Assert.True(facebook.AdAvailable("bonus"));
        }

        [Fact]
        public void AdPricePaidByACompletedViewAndRefusedWhenTheViewFails()
        {
            Play.Start("mergegames");
            Analytics analytics = new GameObject("Analytics").AddComponent<Analytics>();
            var price = new ReferencePriceAds(new Dictionary<string, object>
            {
                ["id"] = "prices.ads", ["resourceType"] = 1L, ["resourceId"] = "resources.ads", ["amount"] = 0d,
                ["placementId"] = "rewardedVideo", ["requirement"] = new Dictionary<string, object>(),
            });
            IPayer payer = StaticType.ProfileCommon.Instance<IProfileCommon>();
            var views = new List<bool>();
            Assert.True(price.Pay(payer, views.Add));
            FakeAds.FailNext = true;
            price.Pay(payer, views.Add);
            Assert.Equal(new[] { true, false }, views);
            Assert.Equal(new[] { "video_ads_watch rewardedVideo,Finished,unity_ads", "ad_watched", "video_ads_watch rewardedVideo,Failed,unity_ads", "ad_watched" }, analytics.Sent);
        }

        [Fact]
        public void ShowAnAdRewardsOnlyACompletedVideo()
        {
            Play.Start("mergegames");
            Analytics analytics = new GameObject("Analytics").AddComponent<Analytics>();
            IADS admob = StaticType.AdsAdmob.Instance<IADS>();
            var views = new List<bool>();
            admob.ShowAds("rewardedVideo", views.Add);
            FakeAds.FailNext = true;
            admob.ShowAds("rewardedVideo", views.Add);
            admob.ShowAds("video", views.Add);
            Assert.Equal(new[] { true, false, true }, views);
            Assert.Equal("video_ads_watch video,True,admob", analytics.Sent[4]);
            // A video watched to the end and closed counts once; a placement never loaded answers false.
            views.Clear();
            StaticType.AdsFacebook.Instance<IADS>().ShowAds("rewardedVideo", views.Add);
            admob.ShowAds("bonus", views.Add);
            Assert.Equal(new[] { true, false }, views);
        }

        [Fact]
        public void AnalyticsSinkSendsAPurchaseAsATransaction()
        {
            Play.Start("mergegames");
            Analytics analytics = new GameObject("Analytics").AddComponent<Analytics>();
            var item = new InAppItem("purchases.gems", "Gems", "$2.5", "USD", 2.5m, "T-1", true);
            Assert.True(analytics.Validate(item));
            analytics.SendPurchase(item);
            Assert.Equal(new[] { "transaction purchases.gems,USD,2.5,T-1" }, analytics.Sent);
        }

        [Fact]
        public void RemoteSettingsWriteEachListedLong()
        {
            Play.Start("mergegames");
            Play.Do("wait 1");
            var remote = (UnityRemoteSettingsAPI)StaticType.RemoteSettings.Instance<IRemoteSettings>();
            Prefabs.Set(remote, "longKeys", new[] { "longs.none", "longs.daily" });
            DataLong daily = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, "longs.daily");
            daily.Set(5);
            remote.Reaction(Message.ProfileLoaded);
            Assert.Equal(5, daily.Value);
        }

        [Fact]
        public void VibrationDoesNothingOffAndroid()
        {
            Play.Start("mergegames");
            IVibrationSystem vibration = StaticType.VibrationSystem.Instance<IVibrationSystem>();
            vibration.Vibrate(100);
            vibration.Vibrate(new long[] { 0, 100, 50 }, -1);
        }

        [Fact]
        public void BundleDownloadFromTheDeviceFolderElseTheServer()
        {
            Play.Start("shooter");
            Assert.Equal(new[] { "Assets/CyreLor/_Scenes/Main.unity" }, Bundles.GetAllScenesPath(AssetBundleType.Scenes));
            AssetBundlesLoader offline = new GameObject("Offline").AddComponent<AssetBundlesLoader>();
            Prefabs.Fill(offline, "{\"bundles\": [{\"type\": \"SkinsUnits\", \"path\": \"skins\"}]}");
            Host.Frames(3);
            Assert.Null(offline.GetAll<Texture2D>(AssetBundleType.SkinsUnits));
        }

        [Fact]
        public void BundleSceneAndAssetLoadByTheirPaths()
        {
            Play.Start("shooter");
            Assert.Equal("ak47", Bundles.Get<Sprite>(AssetBundleType.WeaponsTextures, "AK47").name);
            Assert.Null(Bundles.Get<Sprite>(AssetBundleType.WeaponsTextures, "m4"));
            Assert.Single(Bundles.GetAll<Sprite>(AssetBundleType.WeaponsTextures));
            Bundles.LoadScene(AssetBundleType.Scenes, "Desert");
            Host.Frame();
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Bundles.LoadScene(AssetBundleType.Scenes, "Main");
            Host.Frame();
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void SceneManagerOverBundlesLoadsARandomBundleScene()
        {
            Play.Start("shooter");
            ScenesFromBundles scenes = Host.Find("Battle").GetComponent<ScenesFromBundles>();
            var listener = new Listener();
            scenes.AddSubscriber(listener);
            scenes.Reaction(Message.LoadLevelRequest);
            Host.Frame();
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain(listener.Heard, heard => heard.StartsWith("ToBattle"));
        }

        [Fact]
        public void BootScenesLoadTheFirstSceneOfEachBundle()
        {
            Play.Start("shooter");
            Prefabs.Set(new GameObject("Boot").AddComponent<ScenesLoader>(), "pathToScenes", new[] { "scenes", "missing" });
            Host.Frames(2);
            Assert.Equal("Arena", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PortalLoadsItsSceneWhenTheLocalUnitEnters()
        {
            Play.Start("shooter");
            GameObject portal = new GameObject("Main");
            portal.AddComponent<BoxCollider>().isTrigger = true;
            portal.AddComponent<Portal>();
            GameObject unit = new GameObject("Unit");
            unit.AddComponent<BoxCollider>();
            unit.AddComponent<Rigidbody>().isKinematic = true;
            SimpleController controller = unit.AddComponent<SimpleController>();
            controller.enabled = false;
            controller.IsMine = true;
            Host.Frame();
            Assert.False(portal.activeSelf);
            Host.Frame();
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void CachedResourceLoadKeepsHitsByPathOnly()
        {
            Play.Start("mergegames");
            IResourcesLoader loader = StaticType.ResourcesLoader.Instance<IResourcesLoader>();
            Sprite icon = loader.Load<Sprite>("Icons/gold");
            Assert.Same(icon, loader.Load<Object>("Icons/gold"));
            Assert.Null(loader.Load<TextAsset>("Data/none"));
        }

        [Fact]
        public void DeveloperConsoleOpensWithItsKeyAndRecallsHistoryAndHints()
        {
            Play.Start("mergegames");
            Play.Do("key BackQuote");
            Assert.Contains("Realtime Console 0.1", Console);
            Assert.Equal("no input field is focused (click one first)", Play.Do("key BackQuote") + Play.Do("type slo"));
            Play.Do("key BackQuote");
            Play.Do("type slo");
            Assert.Contains("\"HINTS\", \"slomo\\nslomo 0.5\\nslomo 1\\n\"", Console);
            Play.Do("key Tab");
            Play.Do("key Tab");
            Assert.Contains("\"[slomo 0.5]\"", Console);
            Play.Do("key Return");
            Play.Do("type slomo 1");
            Play.Do("key Return");
            Play.Do("key UpArrow");
            Assert.Contains("\"[slomo 1]\"", Console);
            for (int i = 0; i < 20; i++)
            {
                Debug.Log("ping");
            }
            Play.Do("wait 0");
            Assert.Equal(16, Console.Split("ping").Length - 1);
        }

        [Fact]
        public void CheatCommandsAreDoneOrNotFound()
        {
            Play.Start("mergegames");
            var listener = new Listener();
            StaticType.Console.AddSubscriber(listener);
            Play.Do("key BackQuote");
            Play.Do("type credits 100");
            Play.Do("key Return");
            Play.Do("type fly");
            Play.Do("key Return");
            Assert.Equal(new[] { "Cheat Credits,100," }, listener.Heard.FindAll(heard => heard.StartsWith("Cheat")));
            Assert.Contains("credits 100<color=green> - done</color>", Console);
            Assert.Contains("fly<color=red> - not found!</color>", Console);
        }

        [Fact]
        public void LogMirrorFeedsTheConsoleHistory()
        {
            Play.Start("mergegames");
            Debug.LogWarning("low ammo");
            Play.Do("key BackQuote");
            Assert.Contains("] </color>low ammo\\n", Console);
        }

        [Fact]
        public void ScreenshotSavedOnF3()
        {
            Play.Start("mergegames");
            string folder = Path.Combine(Play.DataPath, "..", "Screenshots");
            int before = Directory.GetFiles(folder).Length;
            Play.Do("key F3");
            Assert.Equal(before + 1, Directory.GetFiles(folder).Length);
        }
    }
}
