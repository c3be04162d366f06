using System;
using System.Collections.Generic;
using CyreLor;
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class HeroTests
    {
        private const string UI = "UIMain/";
        private const string Menu = UI + "WindowMainMenuFlappyHero(Clone)/";
        private const string Skins = UI + "WindowSkins(Clone)/";
        private const string Death = UI + "WindowDeathHero(Clone)/";

        private static DataUnitsHero Units => ReferenceType.Units.GetDatas<DataUnitsHero>();
        private static DataUnitHero Unit(string id) => ReferenceType.Units.GetData<DataUnitHero>(id);
        private static DataLong Long(string id) => ReferenceType.Longs.GetData<DataLong>(id);
        private static DataResource Resource(string id) => ReferenceType.Resources.GetData<DataResource>(id);
        private static DataResource Gold => Resource("resources.gold");
        private static Page Page => StaticType.UI.Instance<IUI>().CurrentPage;
        private static string Text(string path) => Host.Find(path).GetComponent<TMP_Text>().text;
        private static bool Shown(string path) => Host.Find(path).activeInHierarchy;

        /// <summary>
        /// A fresh start: the skins window's first hide shows the day's close ad, whose callback
        /// opens the remove-ads offer; closing it comes back to the menu.
        /// </summary>
        private static void Start()
        {
            Play.Start("hero");
            Play.Do("wait 1");
            Play.Do("click " + UI + "WindowGetADSFreeMergeGame(Clone)/Close");
        }

        private static void Open(Page page, params object[] parameters)
        {
            var all = new List<object> { page };
            all.AddRange(parameters);
            StaticType.UI.Reaction(Message.RequestPage, all.ToArray());
            Play.Do("wait 0.1");
        }

        [Fact]
        public void MainMenu()
        {
            Start();
            // Heard first: GameOrderLogic, the next to hear it, has no scene manager in this scene.
            var ui = new Listener();
            StaticType.UI.Instance<UIMain>().Subscribers.Insert(0, ui);
            Play.Do("click " + Menu + "Start");
            Assert.Contains(Message.ToBattle, ui.Heard);
            Open(Page.Base);
            Long("longs.daily.days").Set(DateTime.Now.DayOfYear);
            StaticType.UI.Reaction(Message.UpdateDaily);
            Assert.Equal(Page.Base, Page);
            Long("longs.daily.days").Set(DateTime.Now.DayOfYear - 1);
            StaticType.UI.Reaction(Message.UpdateDaily);
            Assert.Equal(Page.DailyBonus, Page);
        }

        [Fact]
        public void TowerUpgrade()
        {
            Start();
            Assert.Equal("150", Text(Menu + "BuildIn/Amount"));
            Assert.False(Shown(Menu + "Build"));
            Gold.Increment(200);
            Assert.Equal("250", Text(Menu + "Build/Cost"));
            Play.Do("click " + Menu + "Build");
            Play.Do("wait 0.2");
            var tower = ReferenceType.Towers.GetData<DataTowerHero>("towers.main");
            Assert.Equal(1, tower.Level);
            Assert.Equal(50, Gold.Value);
            Assert.Equal("450", Text(Menu + "BuildIn/Amount"));
            tower.Level = 2;
            tower.Send();
            Assert.True(tower.Max);
            Assert.False(Shown(Menu + "Build") || Shown(Menu + "BuildIn"));
            tower.Reward(new ReferenceRewardUniversal { Amount = 3 }, null);
            Assert.Equal(5, tower.Level);
            Assert.Equal("towers.main.2", tower.CurrentGrade.Id);
        }

        [Fact]
        public void HudCounters()
        {
            Start();
            const string panel = UI + "PanelStates(Clone)/";
            Assert.Equal(new[] { "0", "0", "100" }, new[] { Text(panel + "Score"), Text(panel + "Best"), Text(panel + "Gold") });
            Long("longs.score").Set(7);
            Long("longs.score.best").Set(9);
            Gold.Increment(5);
            Play.Do("wait 0.02");
            Assert.Equal(new[] { "7", "9", "105" }, new[] { Text(panel + "Score"), Text(panel + "Best"), Text(panel + "Gold") });
            Assert.InRange(Host.Find(panel + "Score").transform.localScale.x, 1.01f, 1.29f);
            Play.Do("wait 0.1");
            Assert.Equal(Vector3.one * 1.3f, Host.Find(panel + "Gold").transform.localScale);
        }

        [Fact]
        public void ComboBonusAndNewTopPanels()
        {
            Start();
            Open(Page.Window, 12);
            Assert.Equal("12", Text(UI + "PanelCombo(Clone)/Value"));
            Play.Do("wait 8");
            Assert.Equal(Page.Window, Page);
            Play.Do("wait 1.5");
            Assert.Equal(Page.Base, Page);
            Open(Page.BonusInfo, new ReferenceRewardUniversal { TextRight = "units.knight.name", ResourceId = "resources.gold" });
            Assert.Equal("Knight", Text(UI + "PanelBonusItem(Clone)/Name"));
            Play.Do("wait 2");
            Assert.Equal(Page.Base, Page);
            Open(Page.Congratulation);
            var caption = Host.Find(UI + "PanelNewTop(Clone)/Caption").GetComponent<TMP_Text>();
            var colors = new List<Color> { caption.color };
            for (int i = 0; i < 2; i++)
            {
                Play.Do("wait 0.4");
                colors.Add(caption.color);
            }
            Assert.Equal(new[] { Color.white, Color.red, Color.white }, colors);
            Play.Do("wait 2.3");
            Assert.Equal(Page.Base, Page);
        }

        [Fact]
        public void SettingsButtons()
        {
            Start();
            var ui = Listener.On(StaticType.UI);
            Play.Do("click " + Menu + "Settings");
            const string settings = UI + "WindowSettingsFlappyHero(Clone)/";
            foreach (string button in new[] { "SignIn", "Leaderboard", "Achievements", "Restore" })
            {
                Play.Do("click " + settings + button);
                Play.Do("wait 0.2");
            }
            Assert.Equal(new[] { Message.RequestLogin, Message.RequestLeaderboard, Message.RequestAchievment, Message.RestoreTransactions },
                ui.Heard.FindAll(m => m == Message.RequestLogin || m == Message.RequestLeaderboard || m == Message.RequestAchievment || m == Message.RestoreTransactions));
            Open(Page.Base);
            Open(Page.Settings, Page.Shop);
            Play.Do("click " + settings + "Close");
            Assert.Equal(Page.Shop, Page);
        }
    }
}
