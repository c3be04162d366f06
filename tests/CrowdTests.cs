using System.Collections.Generic;
using System.Linq;
using CyreLor;
using CyreLor.BOTS;
using CyreLor.UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CrowdTests
    {
        /// <summary>The analytics service, keeping the events it is sent.</summary>
        private class Analytics : AmplitudeAPI
        {
            public readonly List<string> Sent = new List<string>();
            public override StaticType StaticType => StaticType.Analitycs;
            public override void SendEvent(string eventName, Dictionary<string, object> data) => Sent.Add(eventName + " " + string.Join(",", data.Values));
            public static Analytics Record() => new GameObject("Analytics").AddComponent<Analytics>();
        }

        private static GameManagerCrowd Manager => (GameManagerCrowd)StaticType.GameManager.Instance<IGameManager>();
        private static AIDispatcherSingle Dispatcher => (AIDispatcherSingle)StaticType.AIDispatcher.Instance<IAIDispacther>();
        private static DataLong Long(string id) => ReferenceType.Longs.GetData<DataLong>(id);
        private static DataResource Resource(string id) => ReferenceType.Resources.GetData<DataResource>(id);
        private static DataUnitsCrowd Units => ReferenceType.Units.GetDatas<DataUnitsCrowd>();
        private static DataUnitCrowd Unit(string id) => ReferenceType.Units.GetData<DataUnitCrowd>(id);
        private static List<GameObject> Gang => Prefabs.Get<List<GameObject>>(Manager, "currentGameObjects");
        private static List<PlayerCrowd> Players => Object.FindObjectsOfType<PlayerCrowd>().ToList();
        private static PlayerCrowd Me => Players.First(p => p.Controller.IsMine);
        private static string Show(string path) => Play.Do("show UIMain/" + path);
        private static TMPro.TMP_Text Text(string path) => Host.Find("UIMain/" + path).GetComponent<TMPro.TMP_Text>();
        private static bool Active(string path) => Host.Find("UIMain/" + path).activeInHierarchy;
        private static IPayer Payer => StaticType.ProfileCommon.Instance<IProfileCommon>();

        /// <summary>The crowd game on its main menu, the first skin's notice closed.</summary>
        private static void Lobby(string data = null)
        {
            Play.Start("crowd", data);
            Play.Do("wait 0.5");
            Play.Do("click UIMain/WindowSkinUnlocked(Clone)/Ok");
        }

        /// <summary>Play pressed on the main menu and the round under way.</summary>
        private static void Round()
        {
            Lobby();
            Play.Do("click UIMain/WindowMainMenu(Clone)/Play");
            Play.Do("wait 0.1");
        }

        [Fact]
        public void ProfileReadAtStart()
        {
            Lobby();
            Assert.Equal(0, Long("longs.peoples.bonus").Value);
            Resource("resources.time.daily").Set(ExtensionsBase.CurrentTime() - 30 * 3600);
            Long("longs.wins.daily").Set(4);
            Play.Do("wait 10");
            Lobby(Play.DataPath);
            Assert.Equal(0, Long("longs.wins.daily").Value);
            Assert.Equal(2, Long("longs.daily").Value);
            ReferenceType.Purchases.GetData<DataPurchase>("zalrarel.citygangs.offers.ironman").Final(Payer, "t1");
            Assert.Equal(10, Long("longs.peoples.bonus").Value);
        }

        [Fact]
        public void LobbyGang()
        {
            Lobby();
            Assert.Equal(5, Gang.Count);
            Assert.Equal(new Vector3(0, 0, 5), Gang[0].transform.position);
            Assert.Equal(new Vector3(-5, 0, 3), Gang[1].transform.position);
            Long("longs.peoples.bonus").Set(3);
            Assert.Equal(8, Gang.Count);
            Assert.Equal(new Vector3(-5, 0, 1), Gang[7].transform.position);
            Play.Do("click UIMain/WindowMainMenu(Clone)/Skins");
            Assert.False(Gang[1].GetComponent<ColliderInfo>().Model.activeSelf);
        }
    
        [Fact]
        public void SkinUnlockNotice()
        {
            Play.Start("crowd");
            Analytics analytics = Analytics.Record();
            Play.Do("wait 0.5");
            Assert.Equal("units.default.name".Translate(), Text("WindowSkinUnlocked(Clone)/Name").text);
            Play.Do("click UIMain/WindowSkinUnlocked(Clone)/Ok");
            Long("longs.unlock.police").Set(100);
            ReferenceType.Purchases.GetData<DataPurchase>("zalrarel.citygangs.skins.ninja").Final(Payer, "t1");
            Play.Do("click UIMain/WindowMainMenu(Clone)/Settings");
            Play.Do("click UIMain/WindowSettingsCrowd(Clone)/Close");
            Play.Do("wait 0.1");
            Assert.Equal("units.police.name".Translate(), Text("WindowSkinUnlocked(Clone)/Name").text);
            Play.Do("click UIMain/WindowSkinUnlocked(Clone)/Ok");
            Play.Do("wait 0.1");
            Assert.Equal("units.ninja.name".Translate(), Text("WindowSkinUnlocked(Clone)/Name").text);
            Assert.Equal(new[] { "skin_unlock units.default,quest", "skin_unlock units.police,quest", "skin_unlock units.ninja,purchase" }, analytics.Sent.Where(e => e.StartsWith("skin_unlock")));
        }

        [Fact]
        public void StartARound()
        {
            Round();
            Assert.Equal(1, Long("longs.sessions").Value);
            PlayerCrowd me = Me;
            Assert.Equal(0, me.Team);
            Assert.Equal("Player 0", me.GetComponent<SingleNetPlayer>().NickName);
            Assert.True(me.GetComponent<TopDownPController>().IsMine);
            var action = me.transform.Find("ActionSphere");
            Assert.Equal(8f, action.GetComponent<SphereCollider>().radius);
            Assert.NotNull(action.GetComponent<Recruiter>());
            var attack = me.transform.Find("AttackSphere").GetComponent<SphereCollider>();
            Assert.True(attack.isTrigger);
            Assert.Equal(2f, attack.radius);
            Assert.Equal(5, me.Count);
            Assert.All(Gang.Skip(1), g => Assert.Equal(me.GetComponent<PController>(), g.GetComponent<ColliderInfo>().AI.Owner));
            Assert.True(Active("WindowBattle(Clone)"));
        }

        [Fact]
        public void RoundTimerAndRanking()
        {
            Lobby();
            Prefabs.Set(Manager, "timer", 12);
            Play.Do("click UIMain/WindowMainMenu(Clone)/Play");
            Play.Do("wait 2.1");
            Assert.Equal("10\nlabel_sec", Text("WindowTimeInformer(Clone)/Text").text);
            Assert.Equal(Color.yellow, Text("WindowTimeInformer(Clone)/Text").color);
            Play.Do("wait 8");
            Assert.Equal("2\nlabel_sec", Text("WindowTimeInformer(Clone)/Text").text);
            Assert.Equal(Color.red, Text("WindowTimeInformer(Clone)/Text").color);
            Play.Do("wait 2");
            Assert.True(Active("WindowResult(Clone)"));
            var rows = Host.Find("UIMain/WindowResult(Clone)/Top").GetComponentsInChildren<ItemTopRating>();
            var ranked = rows.Select(r => int.Parse(r.transform.Find("Place/Text").GetComponent<TMPro.TMP_Text>().text)).ToList();
            Assert.Equal(Enumerable.Range(1, 10), ranked);
            var counts = rows.Select(r => int.Parse(r.transform.Find("Count").GetComponent<TMPro.TMP_Text>().text)).ToList();
            Assert.Equal(counts.OrderByDescending(c => c), counts);
            Assert.Equal(Me.Count, Long("longs.peoples.max").Value);
        }

        [Fact]
        public void Gifts()
        {
            Round();
            UnitGift[] gifts = Object.FindObjectsOfType<UnitGift>();
            Assert.InRange(gifts.Length, 3, 8);
            Assert.All(gifts, g => Assert.Equal(1, g.transform.Cast<Transform>().Count(v => v.gameObject.activeSelf)));
            gifts[0].transform.position = Me.transform.position;
            Play.Do("wait 0.1");
            Assert.False(gifts[0].gameObject.activeSelf);
            Assert.Equal(1, Long("longs.unlock.police").Value);
            Assert.True(Active("WindowInformer(Clone)"));
            Play.Do("click UIMain/WindowBattle(Clone)");
            Long("longs.unlock.police").Set(100);
            StaticType.UI.Reaction(Message.RequestPage, Page.Base);
            Play.Do("wait 0.1");
            Assert.Empty(Object.FindObjectsOfType<UnitGift>());
            Play.Do("click UIMain/WindowMainMenu(Clone)/Play");
            Play.Do("wait 0.1");
            Assert.Empty(Object.FindObjectsOfType<UnitGift>());
        }
    }
}
