/*
 * Xunit tests that start the "mergegames" or "hero" game through the Play driver and check its
 * bonus features: timed boosts, permanent upgrades, random boxes and their flyers, time warps, the
 * prize wheel, the VIP offer, the currency converter and the daily bonus. Each test reaches bonus
 * data through ReferenceType lookups and the screen through object paths under UIMain. Game time
 * moves forward through Play.Do waits. A Listener placed in UIMain's subscriber list records the
 * messages that follow, so a test can check which pages were requested and with what parameters.
 */
using System.Collections.Generic;
using System.Linq;
using CyreLor;
using CyreLor.UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MergeBonusesTests
    {
        /// <summary>
        /// Records every message it receives, except Timer ticks, so tests can inspect UI traffic
        /// after it has happened.
        /// </summary>
        private class Listener : ISubscriber
        {
            /// <summary>
            /// Each entry holds the message at index 0, followed by the reaction parameters in
            /// order. For example, a RequestPage for Page.GemShop is stored as { RequestPage,
            /// GemShop, ... }.
            /// </summary>
            public readonly List<object[]> Heard = new List<object[]>();
            public string Description => "listener";
            /// <summary>
            /// Timer is dropped because it fires on every tick and would bury the messages the
            /// tests look for.
            /// </summary>
            public void Reaction(Message message, params object[] parameters) { if (message != Message.Timer) Heard.Add(parameters.Prepend(message).ToArray()); }
            /// <summary>
            /// Returns the newest entry for the message whose parameters contain the page anywhere
            /// after index 0, or null if there is none. The page may sit at any parameter position.
            /// </summary>
            public object[] Last(Message message, Page page) => Heard.LastOrDefault(h => (Message)h[0] == message && h.Skip(1).Contains(page));
        }

        /// <summary>
        /// Every purchase and price check in these tests pays through the common profile, cast to
        /// IPayer.
        /// </summary>
        private static IPayer Payer => (IPayer)StaticType.ProfileCommon.Instance();
        private static DataSlots Slots => ReferenceType.Slots.GetDatas<DataSlots>();
        private static DataResource Res(string id) => ReferenceType.Resources.GetData<DataResource>(id);
        private static Page Page => StaticType.UI.Instance<IUI>().CurrentPage;
        private static double Now => ExtensionsBase.CurrentTime();
        /// <summary>
        /// Every UI path the tests use is relative to the UIMain root.
        /// </summary>
        private static GameObject Find(string path) => Host.Find("UIMain/" + path);
        private static string Text(string path) => Find(path).GetComponent<TMPro.TMP_Text>().text;
        /// <summary>
        /// Uses activeInHierarchy, so an object counts as hidden when any of its parents is
        /// inactive, not only when it is switched off itself.
        /// </summary>
        private static bool Shown(string path) => Find(path).activeInHierarchy;

        /// <summary>
        /// Starts the merge game, waits one second, then passes the agreement step.
        /// </summary>
        private static Listener Start()
        {
            Play.Start("mergegames");
            Play.Do("wait 1");
            Play.Agree();
            var listener = new Listener();
            // The listener is added only after startup and the agreement step, so it records
            // nothing sent before that point.
            StaticType.UI.Instance<UIMain>().Subscribers.Insert(0, listener);
            return listener;
        }

        /// <summary>
        /// Each click is followed by a wait (one second by default) so that windows and animations
        /// can settle before the test reads the screen.
        /// </summary>
        private static void Click(string path, float wait = 1) { Play.Do("click UIMain/" + path); Play.Do("wait " + wait); }

        [Fact]
        public void TimedBoost()
        {
            Start();
            var boost = ReferenceType.TimeBonuses.GetData<DataTimeBonus>("timeBonuses.speedboost");
            // The speed boost gives no bonus until it has been bought.
            Assert.Equal(0, boost.GetBonus(SettingName.Speed));
            Assert.True(boost.Buy(Payer, false));
            // Expected state after one gem purchase: 5 gems remain and the speed bonus is 1 for
            // 300 seconds. The 300 matches the Duration setting checked in BonusDefinitions.
            Assert.Equal((5.0, 1f), (Res("resources.gems").Value, boost.GetBonus(SettingName.Speed)));
            Assert.InRange(boost.Left.current, 299, 300);
            // With 800 seconds already left, a second purchase is expected to leave 899 to 900
            // seconds, not 800 plus another 300. The buy after that is expected to fail.
            boost.EndTS = Now + 800;
            Assert.True(boost.Buy(Payer, false));
            Assert.InRange(boost.Left.current, 899, 900);
            Assert.False(boost.Buy(Payer, false));
            // Once EndTS is in the past, the bonus reads 0 again even though Buy was never called.
            boost.EndTS = Now - 1;
            Assert.Equal(0, boost.GetBonus(SettingName.Speed));
            bool? paid = null;
            // The next ad fails, so the callback reports false and no bonus is granted. The ad
            // after that succeeds and grants the bonus.
            FakeAds.FailNext = true;
            boost.Buy(Payer, true, r => paid = r);
            Assert.Equal(false, paid);
            Assert.Equal(0, boost.GetBonus(SettingName.Speed));
            boost.Buy(Payer, true, r => paid = r);
            Assert.Equal((true, 1f), (paid, boost.GetBonus(SettingName.Speed)));
        }

        [Fact]
        public void PermanentUpgrade()
        {
            Start();
            var bonus = ReferenceType.PermatentBonuses.GetData<DataPermanentBonus>("permanentBonuses.trackEarning");
            // The earning summary should raise OnChanged exactly once for one upgrade. The counter
            // below checks that.
            var summary = StaticType.SummaryInfo.Instance<ISummaryInfo>().GetSummary(SettingName.Earning);
            int changes = 0;
            summary.OnChanged += () => changes++;
            // The first purchase is expected to fail. With 1100 gold it succeeds, leaves 100 gold,
            // and raises grade to 1 and the bonus to 0.5.
            Assert.False(bonus.Buy(Payer));
            Res("resources.gold").Set(1100);
            Assert.True(bonus.Buy(Payer));
            // The summary reports 1.5, which is 1 plus the 0.5 grade bonus.
            Assert.Equal((1L, 100.0, 0.5f, 1.5f, 1), (bonus.Grade, Res("resources.gold").Value, bonus.GetBonus(SettingName.Earning), summary.Bonus, changes));
            // Grade 1 is the top one: nothing more to buy.
            Assert.Equal((false, 1L, 100.0), (bonus.Buy(Payer), bonus.Grade, Res("resources.gold").Value));
        }

        [Fact]
        public void BonusDefinitions()
        {
            Start();
            // The icon path is built from the bonus id, with the dots turned into underscores and
            // the level added, as permanentBonuses_trackEarning_1_icon.
            var grade = ReferenceType.PermatentBonuses.GetRef<ReferencePermanentBonus>("permanentBonuses.trackEarning").Grades.ItemsByLevel[1];
            Assert.Equal(("Track earnings 1", "Earnings +50%", "UI/Icons/PermanentBonuses/permanentBonuses_trackEarning_1_icon", "shop_others"),
                (grade.Name, grade.Description, grade.Icon, grade.Price.Category));
            var fallback = ReferenceType.PermatentBonuses.GetRef<ReferencePermanentBonus>("permanentBonuses.offlineEarnings").Grades.ItemsByLevel[0];
            // Level 0 of offlineEarnings shows the raw .name and .description keys as its name and
            // description.
            Assert.Equal(("permanentBonuses.offlineEarnings.name", "permanentBonuses.offlineEarnings.description"), (fallback.Name, fallback.Description));
            var speed = ReferenceType.TimeBonuses.GetRef<ReferenceTimeBonus>("timeBonuses.speedboost");
            // These are the speed boost's reference values: a price of 5 gems, the rewardedVideo
            // ad placement, a duration of 300 and a speed bonus of 1.
            Assert.Equal((5.0, "rewardedVideo", 300f, 1f), (speed.Price.GetAmount(Payer), speed.AdsPrice.PlacementId, speed.Settings[SettingName.Duration].current, speed.Settings[SettingName.Speed].current));
        }

        [Fact]
        public void RandomBoxPurchase()
        {
            Start();
            var box = ReferenceType.RandomBonuses.GetData<DataRandomBonus>("randomBonuses.goldbox");
            // Buying the gold box with gems turns every slot's box into a gold box once the
            // three-second wait has passed. A second gem purchase is expected to fail.
            Assert.True(box.Buy(Payer, false));
            Play.Do("wait 3");
            Assert.All(Slots.Items, s => Assert.Equal(UnitBoxType.Gold, ((DataSlot)s).BoxType));
            Assert.False(box.Buy(Payer, false));
            var earning = ReferenceType.RandomBonuses.GetData<DataRandomBonus>("randomBonuses.earning");
            Assert.True(earning.Buy(Payer, true));
            // Boughts counts purchases per price id, so the gem buy and the ad buy are tracked
            // under separate keys. The earning random bonus also switches on the earningboost time
            // bonus.
            Assert.Equal((1L, 1L, 1f), (box.Boughts["randomBonuses.goldbox.gems"], earning.Boughts["randomBonuses.earning.ads"],
                ReferenceType.TimeBonuses.GetData<DataTimeBonus>("timeBonuses.earningboost").GetBonus(SettingName.Earning)));
        }

        // The flyer of the first random bonus, once it has flown in.
        private static GameObject Flyer()
        {
            // Polls once a second, for up to 125 seconds, until the RandomBonus container has a
            // second child. Child 0 is always present, as RandomBoxSpawner shows.
            for (int i = 0; i < 125 && Find("Bonuses(Clone)/RandomBonus").transform.childCount < 2; i++) Play.Do("wait 1");
            // The extra 3.1 seconds let the flyer finish arriving before the test reads its
            // position.
            Play.Do("wait 3.1");
            return Find("Bonuses(Clone)/RandomBonus").transform.GetChild(1).gameObject;
        }

        [Fact]
        public void RandomBoxSpawner()
        {
            Start();
            // After about 89 seconds from start, no flyer should have appeared yet.
            Play.Do("wait 88");
            Assert.Equal(1, Find("Bonuses(Clone)/RandomBonus").transform.childCount);
            GameObject flyer = Flyer();
            Assert.Contains(flyer.name, new[] { "ItemRandomBonus [0]", "ItemRandomBonus [1]" });
            // The flyer is expected once Time.time reaches between 93 and 124. The bound includes
            // the one-second polling steps and the 3.1-second settle inside Flyer.
            Assert.InRange(Time.time, 93, 124);
        }

        [Fact]
        public void RandomBoxFlyer()
        {
            Start();
            var rect = (RectTransform)Flyer().transform;
            // Once it has arrived, the flyer sits within 301 units of the centre horizontally. Two
            // seconds later its x scale is -1, meaning it is mirrored.
            Assert.InRange(rect.anchoredPosition.x, -301, 301);
            Play.Do("wait 2");
            Assert.Equal(-1f, rect.localScale.x);
            Play.Do("click UIMain/Bonuses(Clone)/RandomBonus/" + rect.name);
            // Clicking the flyer opens the RandomBonus page right away.
            Assert.Equal(Page.RandomBonus, Page);
            Play.Do("wait 14");
            // Unity's overloaded equality makes a destroyed object compare equal to null, so these
            // checks confirm the flyer has been destroyed.
            Assert.True(rect == null);
            rect = (RectTransform)Flyer().transform;
            // A Send from both random bonuses removes a flyer that is on screen within 0.1
            // seconds.
            ReferenceType.RandomBonuses.GetData<DataRandomBonus>("randomBonuses.goldbox").Send();
            ReferenceType.RandomBonuses.GetData<DataRandomBonus>("randomBonuses.earning").Send();
            Play.Do("wait 0.1");
            Assert.True(rect == null);
        }

        [Fact]
        public void RandomBonusWindow()
        {
            Listener listener = Start();
            var box = ReferenceType.RandomBonuses.GetData<DataRandomBonus>("randomBonuses.goldbox");
            // Opens the window directly through the UI's Reaction, the same route the flyer click
            // takes, with the box as the parameter.
            StaticType.UI.Reaction(Message.RequestPage, Page.RandomBonus, box);
            Play.Do("wait 0.1");
            Assert.Equal(("label_golden_box", "x4", "label_free", "10"), (Text("WindowRandomBonus(Clone)/Title"), Text("WindowRandomBonus(Clone)/Info"),
                Text("WindowRandomBonus(Clone)/Ads/ItemPriceViewEarningPink[randomBonuses.goldbox.ads]/Right"), Text("WindowRandomBonus(Clone)/Price/ItemPriceViewEarningGreen[randomBonuses.goldbox.gems]/Right")));
            // A failed ad leaves the window open. The next ad succeeds, closes the window, opens
            // BonusInfo and adds one to the ad purchase count.
            FakeAds.FailNext = true;
            Click("WindowRandomBonus(Clone)/Ads");
            Assert.True(Shown("WindowRandomBonus(Clone)"));
            Click("WindowRandomBonus(Clone)/Ads");
            Assert.Equal((Page.BonusInfo, "x4", 1L), (Page, Text("WindowBonusInfo(Clone)/Name"), box.Boughts["randomBonuses.goldbox.ads"]));
            Assert.False(Shown("WindowRandomBonus(Clone)"));
            // With no gems, clicking Price should send the player to the gem shop. The recorded
            // SetPage must name both GemShop and the RandomBonus page it came from.
            Res("resources.gems").Set(0);
            StaticType.UI.Reaction(Message.RequestPage, Page.RandomBonus, box);
            Click("WindowRandomBonus(Clone)/Price");
            Assert.Contains(Page.RandomBonus, listener.Last(Message.SetPage, Page.GemShop));
        }

        [Fact]
        public void TimeWarp()
        {
            Start();
            ((DataSlot)Slots.Items[0]).SetUnit("units.ship001", UnitAction.Moved);
            var warp = ReferenceType.TimeWarps.GetData<DataTimeWarp>("timeWarps.hour1");
            Assert.True(warp.Buy(Payer));
            // The warp is expected to leave 14500 gold and 0 gems, and to count one use. A second
            // buy must fail and leave gold and count unchanged.
            Assert.Equal((14500.0, 0.0, 1L), (Res("resources.gold").Value, Res("resources.gems").Value, warp.Count));
            Assert.False(warp.Buy(Payer));
            Assert.Equal((14500.0, 1L), (Res("resources.gold").Value, warp.Count));
        }

        [Fact]
        public void SpeedBoostWindow()
        {
            Listener listener = Start();
            Click("Bonuses(Clone)/SpeedBoost");
            var slider = Find("WindowSpeedBoost(Clone)/Progress").GetComponent<UnityEngine.UI.Slider>();
            // Before any boost the window shows a 00:00 timer and an empty slider, and the speed
            // buff badge is hidden.
            Assert.Equal(("00:00", 0f, false), (Text("WindowSpeedBoost(Clone)/Timer"), slider.value, Shown("Bonuses(Clone)/SpeedBuff")));
            Click("WindowSpeedBoost(Clone)/Ads");
            // One 300-second ad boost puts the slider at 0.33, which matches 300 of the 900-second
            // ceiling seen in TimedBoost. The badge shows x2 while GetBonus is 1.
            Assert.Equal((0.33, "x2"), (System.Math.Round(slider.value, 2), Text("Bonuses(Clone)/SpeedBuff/Value")));
            Click("WindowSpeedBoost(Clone)/Price");
            // A gem purchase adds another 300 seconds, so the timer reads 09:59 or 10:00 depending
            // on rounding at the moment it is read.
            Assert.Contains(Text("WindowSpeedBoost(Clone)/Timer"), new[] { "09:59", "10:00" });
            // Four gems is one short of the 5-gem price. The click must keep the gems, show the
            // BonusInfo page and request the gem shop.
            Res("resources.gems").Set(4);
            Click("WindowSpeedBoost(Clone)/Price");
            Assert.Equal((Page.BonusInfo, 4.0), (Page, Res("resources.gems").Value));
            Assert.NotNull(listener.Last(Message.RequestPage, Page.GemShop));
            Assert.Contains(Text("WindowBonusInfo(Clone)/Name"), new[] { "09:59", "10:00" });
            // BonusInfo closes by itself, which BonusInfoPopup places between 4.9 and 5.1 seconds,
            // and the Main page comes back.
            Play.Do("wait 6");
            Assert.Equal(Page.Main, Page);
        }

        [Fact]
        public void EarningsBoostEffectAndBadges()
        {
            Start();
            var effect = Find("Bonuses(Clone)/EarningEffect").GetComponentInChildren<ParticleSystem>();
            var boost = ReferenceType.TimeBonuses.GetData<DataTimeBonus>("timeBonuses.earningboost");
            var speed = ReferenceType.TimeBonuses.GetData<DataTimeBonus>("timeBonuses.speedboost");
            Assert.Equal((false, false), (effect.isPlaying, Shown("Bonuses(Clone)/EarningBuff")));
            // Both boosts are bought with ads, so neither purchase needs gems.
            boost.Buy(Payer, true);
            speed.Buy(Payer, true);
            Assert.Equal((true, true, "x2"), (effect.isPlaying, Shown("Bonuses(Clone)/EarningBuff"), Text("Bonuses(Clone)/EarningBuff/Value")));
            // Ending both boosts now should stop the particle effect and hide both badges within
            // about a second.
            boost.EndTS = speed.EndTS = Now;
            Play.Do("wait 1.1");
            Assert.Equal((false, false, false), (effect.isPlaying, Shown("Bonuses(Clone)/EarningBuff"), Shown("Bonuses(Clone)/SpeedBuff")));
            // The boost icon item can be created under any parent, and it shows the given text in
            // its Info child.
            UIItemType.ItemBoostIcon.Create(Find("Bonuses(Clone)").transform, "UI/Icons/speed", "boost_text");
            Assert.Equal("boost_text", Text("Bonuses(Clone)/ItemBoostIcon(Clone)/Info"));
        }

        [Fact]
        public void PrizeWheelData()
        {
            Start();
            // Opens the roulette window before the wheel data is checked.
            Click("Bonuses(Clone)/Roulette");
            var wheel = ReferenceType.Roulettes.GetData<DataRoulette>("roulettes.main");
            // The wheel starts with 3 spins available.
            Assert.Equal(3, wheel.GetCount(Payer));
            bool? paid = null;
            FakeAds.FailNext = true;
            // Buy returns true when an ad spin is started even if the ad then fails. In that case
            // the callback reports false and the spin count stays at 3.
            Assert.True(wheel.Buy(Payer, true, r => paid = r));
            Assert.Equal((false, 3.0), (paid, wheel.GetCount(Payer)));
            for (int i = 0; i < 3; i++) Assert.True(wheel.Buy(Payer, true, r => paid = r));
            Assert.Equal((true, 0.0, 3L), (paid, wheel.GetCount(Payer), wheel.Boughts["roulettes.main.ads"]));
            // With no spins left, even an ad purchase is refused.
            Assert.False(wheel.Buy(Payer, true, null));
            // One spin is regained per 14400 seconds since the roulette time, up to 3. For
            // example, 0.6 periods give 0 spins, 1.4 give 1, and 9 give 3 because of the cap.
            Res("resources.time.roulette").Set(Now - 14400 * 0.6);
            Assert.Equal(0, wheel.GetCount(Payer));
            Res("resources.time.roulette").Set(Now - 14400 * 1.4);
            Assert.Equal(1, wheel.GetCount(Payer));
            Res("resources.time.roulette").Set(Now - 14400 * 9);
            Assert.Equal(3, wheel.GetCount(Payer));
            // A gem spin spends the gems and is counted under the gems price id.
            Assert.True(wheel.Buy(Payer, false, null));
            Assert.Equal((0.0, 1L), (Res("resources.gems").Value, wheel.Boughts["roulettes.main.gems"]));
            // GetReward always picks one of the reference rewards.
            Assert.Contains(wheel.GetReward(), wheel.Reference.Rewards.Rewards);
        }

        [Fact]
        public void RouletteWindow()
        {
            Listener listener = Start();
            Click("Bonuses(Clone)/Roulette");
            Assert.Equal(("3/3", false), (Text("WindowRoulette(Clone)/Count"), Shown("WindowRoulette(Clone)/Timer")));
            // Seeding Unity's random generator makes the spin land on the gold reward every time
            // the test runs.
            Random.InitState(2);
            Click("WindowRoulette(Clone)/Ads");
            // Close is clicked while the wheel is still spinning, and the window stays open.
            Click("WindowRoulette(Clone)/Close", 3);
            Assert.True(Shown("WindowRoulette(Clone)"));
            Play.Do("wait 18");
            object[] request = listener.Last(Message.RequestPage, Page.CongratulationRoulette);
            // Index 3 of the recorded entry is the third reaction parameter, which holds the
            // reward that was won.
            var reward = (ReferenceRewardWeight)request[3];
            Assert.Equal(("roulettes.main.gold", 600.0, false), (reward.Id, Res("resources.gold").Value, Shown("WindowRoulette(Clone)")));
            // The congratulation window shows the reward amount of 500, not the new gold total.
            Assert.Equal("500", Text("WindowIPriceCongratulate(Clone)/Text"));
            Click("WindowIPriceCongratulate(Clone)/Exit");
            Assert.True(Shown("WindowRoulette(Clone)"));
            // After the congratulation window is closed, the wheel is back at a 0-degree rotation,
            // checked to 3 decimal places.
            Assert.Equal(0f, Find("WindowRoulette(Clone)/Wheel/0").transform.eulerAngles.z, 3);
            Res("resources.time.roulette").Set(Now);
            Click("Bonuses(Clone)/Roulette");
            // Setting the roulette time to now shows 2 of 3 spins and a countdown one second short
            // of the four-hour, 14400-second period.
            Assert.Equal(("2/3", "Free spin in 03:59:59"), (Text("WindowRoulette(Clone)/Count"), Text("WindowRoulette(Clone)/Timer")));
            // The gem spin waits 20 seconds so the wheel can finish and send a second
            // congratulation request.
            Click("WindowRoulette(Clone)/Price", 20);
            Assert.Equal(0.0, Res("resources.gems").Value);
            Assert.Equal(2, listener.Heard.Count(h => h[0] is Message.RequestPage && h.Contains(Page.CongratulationRoulette)));
            Click("Bonuses(Clone)/Roulette");
            Click("WindowRoulette(Clone)/Price");
            // With no gems left, clicking Price opens the gem shop instead of spinning.
            Assert.Equal(Page.GemShop, Page);
        }

        [Fact]
        public void Vip()
        {
            Listener listener = Start();
            var vip = ReferenceType.Purchases.GetData<DataPurchase>("zalrarel.mergeship.purchases.vip");
            Click("Bonuses(Clone)/VIP/Offer");
            // The terms text includes the VIP purchase's price, so the expected string is built
            // from vip.Price.
            Assert.Equal(("+50%", "-20%", "5,000", "50", "VIP for " + vip.Price + ", charged to your ITunes Account"), (Text("WindowVIP(Clone)/Gifts/0/ItemSpecialGift(Clone)/Info"), Text("WindowVIP(Clone)/Gifts/2/ItemSpecialGift(Clone)/Info"),
                Text("WindowVIP(Clone)/Rewards/0/ItemPriceView[purchases.vip.gold]/Right"), Text("WindowVIP(Clone)/Rewards/2/ItemPriceView[purchases.vip.gems]/Right"), Text("WindowVIP(Clone)/Terms")));
            Click("WindowVIP(Clone)/Buy");
            // The purchase id is the first parameter of the ItemShopBuy message, stored at index 2
            // of the entry.
            Assert.Equal("zalrarel.mergeship.purchases.vip", listener.Heard.Last(h => h[0] is Message.ItemShopBuy)[2]);
            Assert.Equal(Page.Main, Page);
            // Marking VIP as bought and calling Send hides the offer button.
            vip.Count = 1;
            vip.Send();
            Assert.False(Shown("Bonuses(Clone)/VIP/Offer"));
        }

        [Fact]
        public void SpinPriceLabel()
        {
            Start();
            Click("Bonuses(Clone)/Roulette");
            // Each wheel slot shows the amount of its reward as a price label.
            Assert.Equal(("500", "5", "1"), (Text("WindowRoulette(Clone)/Wheel/0/ItemSpin[roulettes.main.gold]/Price"),
                Text("WindowRoulette(Clone)/Wheel/1/ItemSpin[roulettes.main.gems]/Price"), Text("WindowRoulette(Clone)/Wheel/2/ItemSpin[roulettes.main.speedboost]/Price")));
            Assert.Equal("gems", Find("WindowRoulette(Clone)/Wheel/1/ItemSpin[roulettes.main.gems]/Icon").GetComponent<UnityEngine.UI.Image>().sprite.name);
        }

        [Fact]
        public void CurrencyConverter()
        {
            Start();
            // At 250 gold, Max picks 2, since each premium costs 100 gold, as the total of 200
            // shows. Plus cannot go past that limit.
            Res("resources.gold").Set(250);
            Click("Bonuses(Clone)/Converter");
            string amount = "WindowConverter(Clone)/Amount", total = "WindowConverter(Clone)/Total/ItemPriceViewConverter[actions.goldtopremium.gold]/Left";
            Click("WindowConverter(Clone)/Max");
            Assert.Equal(("2", "200"), (Text(amount + "/Text"), Text(total)));
            Click("WindowConverter(Clone)/Plus");
            Assert.Equal("2", Text(amount + "/Text"));
            // The exchange spends 200 gold, gives 2 premium, and resets the amount to 1.
            Click("WindowConverter(Clone)/Exchange");
            Assert.Equal((50.0, 2.0, "1"), (Res("resources.gold").Value, Res("resources.premium").Value, Text(amount + "/Text")));
            Click("WindowConverter(Clone)/Minus");
            // At amount 1, Minus does nothing, and Exchange is disabled because 50 gold cannot pay
            // 100.
            Assert.Equal(("1", false), (Text(amount + "/Text"), Find("WindowConverter(Clone)/Exchange").GetComponent<UnityEngine.UI.Button>().interactable));
            Play.Do("click UIMain/" + amount);
            // Typing into the amount field updates the total even when the gold cannot cover it.
            Play.Do("type 5");
            Assert.Equal("500", Text(total));
        }

        [Fact]
        public void BonusInfoPopup()
        {
            Start();
            // Reward index 1 is the 5-gem reward, the same one SpinPriceLabel reads in wheel slot
            // 1.
            var reward = ReferenceType.Roulettes.GetRef<ReferenceRoulette>("roulettes.main").Rewards.Rewards[1];
            StaticType.UI.Reaction(Message.RequestPage, Page.BonusInfo, reward);
            // The popup is still shown at 4.9 seconds and gone by 5.1, so it closes after about
            // five seconds.
            Play.Do("wait 4.9");
            Assert.Equal(("5", "gems"), (Text("WindowBonusInfo(Clone)/Name"), Find("WindowBonusInfo(Clone)/Icon").GetComponent<UnityEngine.UI.Image>().sprite.name));
            Play.Do("wait 0.2");
            Assert.False(Shown("WindowBonusInfo(Clone)"));
        }

        /// <summary>
        /// Whole days since the DateTime epoch in local time. This is the unit the daily longs are
        /// compared in.
        /// </summary>
        private static long Today => System.DateTime.Now.Ticks / System.TimeSpan.TicksPerDay;

        // The HERO game, whose main menu opens the daily bonus, with the daily longs set once the login streak is counted.
        private static Listener Hero(int daysAgo, long streak, params string[] bought)
        {
            Play.Start("hero");
            while (Res("resources.time.daily")?.Value > 0 != true) Host.Frame();
            ReferenceType.Longs.GetData<DataLong>("longs.daily.days").Set(Today - daysAgo);
            ReferenceType.Longs.GetData<DataLong>("longs.daily.bonus").Set(streak);
            // Marking purchases as bought before the daily bonus opens lets a test change which
            // rewards are available.
            foreach (string id in bought) ReferenceType.Purchases.GetData<DataPurchase>(id).Count = 1;
            var listener = new Listener();
            // The listener is added before the wait, so it hears messages sent when the daily
            // bonus window opens.
            StaticType.UI.Instance<UIMain>().Subscribers.Insert(0, listener);
            Play.Do("wait 1");
            Play.Agree();
            return listener;
        }

        private const string Daily = "WindowsDailyBonus(Clone)/Horizontal/";

        [Fact]
        public void DailyBonus()
        {
            Listener listener = Hero(1, 4);
            // Logging in one day after the last visit opens the daily bonus and keeps the streak
            // at 4.
            Assert.Equal((Page.DailyBonus, 4L), (Page, ReferenceType.Longs.GetData<DataLong>("longs.daily.bonus").Value));
            // The second reward, 200 coins, outlasts the window, which closes after two seconds.
            ReferenceType.Longs.GetData<DataLong>("longs.daily.counter").Set(1);
            // Collecting raises the streak to 5, sets the daily long to 1, stamps today, and
            // returns to the Base page.
            Click(Daily + "Collect", 2.5f);
            Assert.Equal((5L, 1L, Today, Page.Base), (ReferenceType.Longs.GetData<DataLong>("longs.daily.bonus").Value,
                ReferenceType.Longs.GetData<DataLong>("longs.daily").Value, ReferenceType.Longs.GetData<DataLong>("longs.daily.days").Value, Page));
            Play.Do("wait 3");
            // One AddMoney message is expected per coin, 200 in all, for the 200 coins the counter
            // selects.
            Assert.Equal((200, 500.0), (listener.Heard.Count(h => h[0] is Message.AddMoney), Res("resources.gold").Value));
            StaticType.UI.Reaction(Message.RequestPage, Page.DailyBonus);
            Play.Do("wait 0.1");
            // After collecting, reopening the window on the same day leaves Collect disabled.
            Assert.False(Find(Daily + "Collect").GetComponent<UnityEngine.UI.Button>().interactable);

            // A three-day gap is expected to reset the streak to 0.
            Hero(3, 4);
            Assert.Equal(0L, ReferenceType.Longs.GetData<DataLong>("longs.daily.bonus").Value);

            // At streak 6 with both skin purchases owned, collecting shows the congratulation
            // reward window and the streak returns to 0.
            Hero(1, 6, "hero.skin.knight", "hero.skin.ninja");
            Click(Daily + "Collect", 0.5f);
            Assert.True(Shown("WindowsCongratulationReward(Clone)"));
            Assert.Equal(0L, ReferenceType.Longs.GetData<DataLong>("longs.daily.bonus").Value);
        }

        [Fact]
        public void DailyChestItem()
        {
            Hero(1, 9);
            // With streak 9, the third item is labelled day 3, costs 300, and shows as opened and
            // blinking. The first item does not blink.
            Assert.Equal(("caption_day 3", "300", true, true), (Text(Daily + "2/ItemDailyBonus(Clone)/Day"), Text(Daily + "2/ItemDailyBonus(Clone)/Cost/Amount"),
                Shown(Daily + "2/ItemDailyBonus(Clone)/Opened"), Shown(Daily + "2/ItemDailyBonus(Clone)/Blink")));
            Assert.False(Shown(Daily + "0/ItemDailyBonus(Clone)/Blink"));
            Click(Daily + "Collect");
            // Collecting plays the coin particles on the first item.
            Assert.True(Find(Daily + "0/ItemDailyBonus(Clone)/Coins").GetComponent<ParticleSystem>().isPlaying);
        }
    }
}
