/*
 * Drives the hero game through its UI and data tables. Each test boots the game, optionally clears
 * the skins window's daily close ad, then clicks paths in the UIMain hierarchy or sets data
 * directly and checks texts, visibility, the current page and stored values. Shared helpers read
 * data by id through ReferenceType and look up scene objects by path, so the tests rely on prefab
 * names ending in "(Clone)". State such as gold, purchases and daily longs persists within a run,
 * so each test must call Start or Launch first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CyreLor;
using CyreLor.Purchasing;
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

        /// <summary>
        /// Each helper re-reads the table on every access, so a test sees the live value after any
        /// UI action without holding stale references.
        /// </summary>
        private static DataUnitsHero Units => ReferenceType.Units.GetDatas<DataUnitsHero>();
        private static DataUnitHero Unit(string id) => ReferenceType.Units.GetData<DataUnitHero>(id);
        private static DataLong Long(string id) => ReferenceType.Longs.GetData<DataLong>(id);
        private static DataResource Resource(string id) => ReferenceType.Resources.GetData<DataResource>(id);
        private static DataResource Gold => Resource("resources.gold");
        /// <summary>
        /// CurrentPage of the UI singleton; tests compare it against Page values right after clicks
        /// or waits.
        /// </summary>
        private static Page Page => StaticType.UI.Instance<IUI>().CurrentPage;
        /// <summary>
        /// Reads the TMP_Text on the object at a full path; a missing object or component throws,
        /// which fails the test.
        /// </summary>
        private static string Text(string path) => Host.Find(path).GetComponent<TMP_Text>().text;
        /// <summary>
        /// Uses activeInHierarchy, so a child reads as hidden whenever any parent is inactive.
        /// </summary>
        private static bool Shown(string path) => Host.Find(path).activeInHierarchy;

        /// <summary>
        /// A fresh start: the skins window's first hide shows the day's close ad, whose callback
        /// opens the remove-ads offer; closing it comes back to the menu.
        /// </summary>
        private static void Start()
        {
            // The store listener keeps its store in statics; a new run of the program has none.
            foreach (string store in new[] { "storeController", "storeExtensionProvider" })
            {
                // Both fields are static and non-public, so reflection with null as the target
                // clears them.
                typeof(InAppListener).GetField(store, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            Launch();
            // The one-second wait lets the profile load and the first window appear before
            // Play.Agree answers it.
            Play.Do("wait 1");
            Play.Agree();
            // The remove-ads offer is the window the ad callback opened; closing it leaves the
            // main menu in front for the test.
            Play.Do("click " + UI + "WindowGetADSFreeMergeGame(Clone)/Close");
        }

        /// <summary>
        /// The game started with today's daily bonus already taken, so its window stays shut.
        /// </summary>
        private static void Launch()
        {
            Play.Start("hero");
            while (Long("longs.daily.days") == null) Host.Frame();
            Long("longs.daily.days").Set(Today);
        }

        /// <summary>
        /// A whole-day count from local ticks, e.g. any two moments on the same local calendar day
        /// give the same value, which is what the daily check compares against.
        /// </summary>
        private static long Today => DateTime.Now.Ticks / TimeSpan.TicksPerDay;

        /// <summary>
        /// Sends RequestPage with the page first and any extra parameters after it, in that order,
        /// then waits 0.1 s so the window can build before the test reads it.
        /// </summary>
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
            // Heard first, before the menu reacts.
            var ui = new Listener();
            // Inserting at index 0 rather than adding puts the listener ahead of the existing
            // subscribers.
            StaticType.UI.Instance<UIMain>().Subscribers.Insert(0, ui);
            Play.Do("click " + Menu + "Start");
            Assert.Contains(Message.ToBattle, ui.Heard);
            // With the stored day set to today, UpdateDaily keeps the menu; setting it one day
            // back makes the same message open the daily bonus.
            Long("longs.daily.days").Set(Today);
            StaticType.UI.Reaction(Message.UpdateDaily);
            Assert.Equal(Page.Base, Page);
            Long("longs.daily.days").Set(Today - 1);
            StaticType.UI.Reaction(Message.UpdateDaily);
            Assert.Equal(Page.DailyBonus, Page);
        }

        [Fact]
        public void TowerUpgrade()
        {
            Start();
            // Starting gold is 300 and the first build costs 250, so after the click gold is 300 −
            // 250 = 50.
            Assert.Equal("250", Text(Menu + "Build/Cost"));
            Assert.False(Shown(Menu + "BuildIn"));
            Play.Do("click " + Menu + "Build");
            Play.Do("wait 0.2");
            var tower = ReferenceType.Towers.GetData<DataTowerHero>("towers.main");
            Assert.Equal(1, tower.Level);
            Assert.Equal(50, Gold.Value);
            Assert.False(Shown(Menu + "Build"));
            // BuildIn shows what is still missing for the next grade: that grade costs 500, so 500
            // − 50 = 450.
            Assert.Equal("450", Text(Menu + "BuildIn/Amount"));
            tower.Level = 2;
            tower.Send();
            // Level 2 is the top grade, so both the build button and the shortfall panel hide.
            Assert.True(tower.Max);
            Assert.False(Shown(Menu + "Build") || Shown(Menu + "BuildIn"));
            // Rewarding 3 levels from level 2 gives 5, while CurrentGrade stays on the last
            // defined grade.
            tower.Reward(new ReferenceRewardUniversal { Amount = 3 }, null);
            Assert.Equal(5, tower.Level);
            Assert.Equal("towers.main.2", tower.CurrentGrade.Id);
        }

        [Fact]
        public void HudCounters()
        {
            Start();
            const string panel = UI + "PanelStates(Clone)/";
            // The three HUD texts in order: score, best score, gold.
            Assert.Equal(new[] { "0", "0", "300" }, new[] { Text(panel + "Score"), Text(panel + "Best"), Text(panel + "Gold") });
            Long("longs.score").Set(7);
            Long("longs.score.best").Set(9);
            Gold.Increment(5);
            Play.Do("wait 0.02");
            Assert.Equal(new[] { "7", "9", "305" }, new[] { Text(panel + "Score"), Text(panel + "Best"), Text(panel + "Gold") });
            // 0.02 s after the change the score is mid-pulse, so its scale lies strictly between 1
            // and its 1.3 peak.
            Assert.InRange(Host.Find(panel + "Score").transform.localScale.x, 1.01f, 1.29f);
            Play.Do("wait 0.1");
            // After 0.1 s the gold counter has reached its full 1.3 scale.
            Assert.Equal(Vector3.one * 1.3f, Host.Find(panel + "Gold").transform.localScale);
        }

        [Fact]
        public void ComboBonusAndNewTopPanels()
        {
            Start();
            // The combo panel opens as Page.Window with 12 as its value parameter.
            Open(Page.Window, 12);
            Assert.Equal("12", Text(UI + "PanelCombo(Clone)/Value"));
            // The combo panel is still up after 8 s and gone by 9.5 s.
            Play.Do("wait 8");
            Assert.Equal(Page.Window, Page);
            Play.Do("wait 1.5");
            Assert.Equal(Page.Base, Page);
            // The bonus panel resolves the TextRight key to its localized name and closes by
            // itself within 2 s.
            Open(Page.BonusInfo, new ReferenceRewardUniversal { TextRight = "units.knight.name", ResourceId = "resources.gold" });
            Assert.Equal("Knight", Text(UI + "PanelBonusItem(Clone)/Name"));
            Play.Do("wait 2");
            Assert.Equal(Page.Base, Page);
            Open(Page.Congratulation);
            var caption = Host.Find(UI + "PanelNewTop(Clone)/Caption").GetComponent<TMP_Text>();
            var colors = new List<Color> { caption.color };
            // Samples the caption colour at 0 s, 0.4 s and 0.8 s; it alternates white, red, white.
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
            // FindAll keeps the order in which the UI heard the messages, so this also checks that
            // the four buttons fired in click order.
            Assert.Equal(new[] { Message.RequestLogin, Message.RequestLeaderboard, Message.RequestAchievment, Message.RestoreTransactions },
                ui.Heard.FindAll(m => m == Message.RequestLogin || m == Message.RequestLeaderboard || m == Message.RequestAchievment || m == Message.RestoreTransactions));
            Open(Page.Base);
            // Settings opened with Page.Shop as parameter returns to the shop when closed, not to
            // the base page.
            Open(Page.Settings, Page.Shop);
            Play.Do("click " + settings + "Close");
            Assert.Equal(Page.Shop, Page);
        }

        [Fact]
        public void SkinBrowser()
        {
            Start();
            Play.Do("click " + Menu + "Skins");
            // The skins list holds one card per hero unit, four in all.
            Assert.Equal(4, Host.Find(Skins + "Scroll/Content").transform.childCount);
            Assert.Equal("Hero", Text(Skins + "Name"));
            Assert.False(Shown(Skins + "Unlock"));
            // Left on the first skin does nothing; the name stays on Hero.
            Play.Do("click " + Skins + "Left");
            Play.Do("wait 0.2");
            Assert.Equal("Hero", Text(Skins + "Name"));
            Play.Do("click " + Skins + "Right");
            Play.Do("wait 0.2");
            Assert.Equal("Knight", Text(Skins + "Name"));
            Assert.Equal("0.99 USD", Text(Skins + "Unlock/Buy/Cost"));
            // Four more Right clicks after Knight go past the last of the four skins, so the
            // browser stops on Iron Man with the scroll at its end.
            for (int i = 0; i < 4; i++)
            {
                Play.Do("click " + Skins + "Right");
                Play.Do("wait 0.2");
            }
            Assert.Equal("Iron Man", Text(Skins + "Name"));
            Assert.Equal(1f, Host.Find(Skins + "Scroll").GetComponent<ScrollRect>().horizontalNormalizedPosition);
            Play.Do("click " + Skins + "Unlock/Buy");
            Play.Do("wait 0.2");
            // Without PayNextPurchase the buy does not complete and the purchase count stays 0.
            Assert.Equal(0, ReferenceType.Purchases.GetData<DataPurchase>("zalrarel.citygangs.offers.ironman").Count);
            FakeStore.PayNextPurchase = true;
            Play.Do("click " + Skins + "Unlock/Buy");
            Play.Do("wait 0.2");
            Assert.True(Unit("units.ironman").Bought);
            Play.Do("click " + Skins + "Close");
            Play.Do("click " + Menu + "Skins");
            var icons = new List<string>();
            foreach (Transform card in Host.Find(Skins + "Scroll/Content").transform)
            {
                icons.Add(card.Find("Icon").GetComponent<Image>().sprite.name);
            }
            // After the purchase, Iron Man's card sits right after Hero and ahead of the unbought
            // Knight and Ninja.
            Assert.Equal(new[] { "hero", "ironman", "knight", "ninja" }, icons);
        }

        [Fact]
        public void SkinsCloseAd()
        {
            // Launch without Start, so the first skins-window hide and its ad have not happened
            // yet.
            Launch();
            Play.Do("wait 1");
            Play.Agree();
            Assert.Equal(Page.GetADSFree, Page);
            // The day the close ad was shown is stored as the day of the year.
            Assert.Equal(DateTime.Now.DayOfYear, Long("zalrarel.citygangs.removeadsDate").Value);
            Play.Do("click " + UI + "WindowGetADSFreeMergeGame(Clone)/Close");
            Play.Do("click " + Menu + "Skins");
            Play.Do("click " + Skins + "Close");
            Assert.Equal(Page.Base, Page);
            // Clearing the stored day alone is not enough: with remove-ads bought, closing skins
            // still goes back to the base page.
            Long("zalrarel.citygangs.removeadsDate").Set(0);
            ReferenceType.Purchases.GetData<DataPurchase>("zalrarel.citygangs.removeads").Count = 1;
            Play.Do("click " + Menu + "Skins");
            Play.Do("click " + Skins + "Close");
            Assert.Equal(Page.Base, Page);
            // With the purchase cleared and the day reset, the close ad and its remove-ads offer
            // come back.
            ReferenceType.Purchases.GetData<DataPurchase>("zalrarel.citygangs.removeads").Count = 0;
            Long("zalrarel.citygangs.removeadsDate").Set(0);
            Play.Do("click " + Menu + "Skins");
            Play.Do("click " + Skins + "Close");
            Assert.Equal(Page.GetADSFree, Page);
        }

        [Fact]
        public void HeroSkinData()
        {
            Start();
            Assert.Same(Unit("units.hero"), Units.Current);
            Assert.True(Unit("units.hero").Bought);
            Assert.False(Unit("units.knight").Bought);
            // Bought follows the purchase count of the skin's purchase, so setting it to 1 makes
            // the knight bought.
            ReferenceType.Purchases.GetData<DataPurchase>("hero.skin.knight").Count = 1;
            Assert.True(Unit("units.knight").Bought);
            Units.Current = Unit("units.ninja");
            // Setting Units.Current clears the flag on the previous skin; only ninja stays
            // current.
            Assert.Equal(new[] { "units.ninja" }, Units.Items.FindAll(u => ((DataUnitHero)u).Current).ConvertAll(u => u.ReferenceId));
            var inScene = new List<DataUnitHero> { Unit("units.hero"), Unit("units.knight"), Unit("units.ninja") };
            // Iron Man is the only one of the four skins not in the excluded list, so the random
            // pick must return it.
            Assert.Same(Unit("units.ironman"), Units.GetRandom(inScene));
            Unit("units.ninja").Reward(null, null);
            Assert.True(Unit("units.ninja").Bought);
        }

        [Fact]
        public void CyclingRewardCounter()
        {
            Start();
            var counter = ReferenceType.CounterRewards.GetData<DataRewardCounter>("rewards.daily");
            var steps = new List<double>();
            // Each Get hands out the current step's reward and advances the counter.
            for (int i = 0; i < 3; i++)
            {
                steps.Add(counter.Get().GetAmount(null));
                steps.Add(Long("longs.daily.counter").Value);
            }
            // Rewards run 200, 300, 100 while the stored counter goes 1, 2, then wraps to 0 after
            // the third step.
            Assert.Equal(new double[] { 200, 1, 300, 2, 100, 0 }, steps);
        }

        [Fact]
        public void HeroTablesAndProfile()
        {
            Start();
            Assert.IsType<ReferenceUnitsHero>(ReferenceType.Units.GetRefs<ReferenceCollection>());
            Assert.IsType<ReferenceRoulettes>(ReferenceType.Roulettes.GetRefs<ReferenceCollection>());
            Assert.IsType<ReferenceActionsADS>(ReferenceType.Actions.GetRefs<ReferenceCollection>());
            Assert.IsType<ReferenceSeasons>(ReferenceType.Seasons.GetRefs<ReferenceCollection>());
            Assert.IsType<ReferenceRewardsCounter>(ReferenceType.CounterRewards.GetRefs<ReferenceCollection>());
            // GetRefs returns null when the table exists but is not of the requested type.
            Assert.Null(ReferenceType.Towers.GetRefs<ReferenceUnitsHero>());
            // Grade index 1 is the second grade, the one the 500 build price comes from.
            var grade = (ReferenceTowerGradeHero)ReferenceType.Towers.GetRef<ReferenceTowerHero>("towers.main").Grades.Items[1];
            Assert.Equal(500, grade.Price.GetAmount(null));
            Assert.Equal(4, Units.Items.Count);
            Assert.NotNull(ReferenceType.Roulettes.GetData<DataRoulette>("roulettes.main"));
            Assert.NotNull(ReferenceType.Seasons.GetData<DataSeason>("seasons.summer"));
            ReferenceType.Towers.GetData<DataTowerHero>("towers.main").Level = 2;
            Unit("units.knight").SetCurrent(true);
            // After the wait and a restart, the tower level and the current skin are read back
            // unchanged.
            Play.Do("wait 10");
            Play.Restart("hero");
            Play.Do("wait 1");
            Assert.Equal(2, ReferenceType.Towers.GetData<DataTowerHero>("towers.main").Level);
            Assert.True(Unit("units.knight").Current);
        }

        private static Transform Card(string window, string icon)
        {
            // Returns the first card whose icon sprite has the given name, or null when none
            // matches.
            foreach (Transform card in Host.Find(UI + window + "/Scroll/Content").transform)
            {
                if (card.Find("Icon").GetComponent<Image>().sprite.name == icon) return card;
            }
            return null;
        }

        [Fact]
        public void LevelSkins()
        {
            Start();
            const string info = UI + "WindowLevelSkins(Clone)/Informer/ItemLevelSkinInfo(Clone)/";
            Play.Do("click " + Menu + "LevelSkins");
            // The current skin shows Selected and neither Play nor Buy.
            Assert.True(Shown(info + "Selected"));
            Assert.False(Shown(info + "Play") || Shown(info + "Buy"));
            // Turning the knight card's toggle on selects it in the informer without changing the
            // current skin.
            Card("WindowLevelSkins(Clone)", "knight").GetComponent<Toggle>().isOn = true;
            Assert.Equal("BUY\n0.99 USD", Text(info + "Buy/Cost"));
            // An unbought card shows its Locked mark, and the current skin's card shows Dark while
            // another card is picked.
            Assert.True(Card("WindowLevelSkins(Clone)", "knight").Find("Locked").gameObject.activeSelf);
            Assert.True(Card("WindowLevelSkins(Clone)", "hero").Find("Dark").gameObject.activeSelf);
            FakeStore.PayNextPurchase = true;
            Play.Do("click " + info + "Buy");
            Play.Do("wait 0.2");
            // Once bought, the informer swaps Buy for Play; clicking Play makes the knight current
            // and shows Selected.
            Assert.True(Shown(info + "Play"));
            Play.Do("click " + info + "Play");
            Play.Do("wait 0.2");
            Assert.Same(Unit("units.knight"), Units.Current);
            Assert.True(Shown(info + "Selected"));
            Assert.True(Card("WindowLevelSkins(Clone)", "knight").Find("Check").gameObject.activeSelf);
        }

        [Fact]
        public void SkinInformerAndOffer()
        {
            Start();
            const string informer = Skins + "Informer/ItemSkinInformer(Clone)/";
            Play.Do("click " + Menu + "Skins");
            Play.Do("click " + Skins + "Right");
            Play.Do("wait 0.2");
            // The first skin to the right is not yet earned: its informer shows the unlock goal
            // with a full progress bar.
            Assert.True(Shown(informer + "Unavailable"));
            Assert.Equal("Fly through 100 gates", Text(informer + "Unavailable/Text"));
            Assert.Equal(1f, Host.Find(informer + "Unavailable/Progress").GetComponent<Slider>().value);
            Play.Do("click " + Skins + "Right");
            Play.Do("wait 0.2");
            Assert.False(Shown(informer + "Unavailable") || Shown(informer + "Selected"));
            Assert.Equal("Rare", Text(informer + "Type"));
            FakeStore.PayNextPurchase = true;
            Play.Do("click " + Skins + "Unlock/Buy");
            Play.Do("wait 0.2");
            // Moving right and back redraws the informer for the now-bought skin, which then
            // offers Select.
            Play.Do("click " + Skins + "Right");
            Play.Do("click " + Skins + "Left");
            Play.Do("wait 0.2");
            Assert.True(Shown(informer + "Selected/Toggle/Select"));
            Play.Do("click " + informer + "Selected/Toggle");
            Assert.Same(Unit("units.ninja"), Units.Current);
            Assert.True(Shown(informer + "Selected/Toggle/Selected"));
            // Builds a bare offer object from a JSON prefab description with an icon Image and an
            // Apply Button wired to the component fields.
            var offer = Prefabs.Build(@"{""name"": ""Offer"", ""components"": [{""type"": ""ItemSkinOffer"", ""fields"": {""skinIcon"": ""Icon"", ""applySkinButton"": ""Apply""}}],
                ""children"": [{""name"": ""Icon"", ""components"": [{""type"": ""Image""}]}, {""name"": ""Apply"", ""components"": [{""type"": ""Button""}]}]}");
            offer.GetComponent<ItemSkinOffer>().Initialize(new object[] { Unit("units.knight") });
            var ui = Listener.On(StaticType.UI);
            Play.Do("click Offer/Apply");
            Play.Do("wait 0.2");
            int click = ui.Heard.IndexOf(Message.ItemClick);
            // Parameters are stored in the same order as Heard, so the ItemClick index picks that
            // message's arguments: the skin and Page.SkinOffer.
            Assert.Equal(new object[] { Unit("units.knight"), Page.SkinOffer }, ui.Parameters[click]);
        }

        [Fact]
        public void EndOfRun()
        {
            Start();
            var ui = Listener.On(StaticType.UI);
            Open(Page.Result);
            // The prize panel shows gold still needed: 200 at first, 180 after 20 more gold is
            // gained.
            Assert.Equal("200", Text(Death + "PrizeIn/Amount/Value"));
            Gold.Increment(20);
            Assert.Equal("180", Text(Death + "PrizeIn/Amount/Value"));
            Assert.False(Shown(Death + "Roulette"));
            // With the remaining 180 gained, the roulette is reachable and Roll asks for the
            // roulette page with Result as the page to return to.
            Gold.Increment(180);
            Play.Do("click " + Death + "Roulette/Roll");
            Play.Do("wait 0.2");
            int roulette = ui.Heard.LastIndexOf(Message.SetPage);
            Assert.Equal(new object[] { Page.Roulette, Page.Result }, ui.Parameters[roulette]);
            Open(Page.Result);
            // Taking the gift starts the chest timer; reopening the result then shows the chest
            // countdown instead of the gift.
            Assert.False(Shown(Death + "Chest"));
            Play.Do("click " + Death + "Gift/Get");
            Play.Do("wait 0.2");
            Assert.Equal(Page.ChestOpen, Page);
            Assert.True(Resource("resources.time.chest").Value > 0);
            Open(Page.Result);
            Assert.False(Shown(Death + "Gift"));
            Assert.StartsWith("0", Text(Death + "Chest/Time"));
            Play.Do("click " + Death + "Share");
            Play.Do("click " + Death + "Play");
            Play.Do("wait 0.2");
            Assert.Contains(Message.RequestLeaderboard, ui.Heard);
            Assert.Contains(Message.ToHangar, ui.Heard);
        }

        [Fact]
        public void EndRunAdPacing()
        {
            Start();
            // The end-run counter is already 1 after Start.
            Assert.Equal(1, Long("longs.endbattlecount").Value);
            // Each Result then Base round counts one more run; the ad timer stays 0 before runs 2
            // and 3 and is running after run 3.
            for (int run = 2; run <= 3; run++)
            {
                Assert.Equal(0, Resource("resources.time.ads").Value);
                Open(Page.Result);
                Open(Page.Base);
                Assert.Equal(run, Long("longs.endbattlecount").Value);
            }
            Assert.True(Resource("resources.time.ads").Value > 0);
        }
    }
}
