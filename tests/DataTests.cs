/*
 * xUnit tests that start a game scene through Play and then check config tables, per-profile data,
 * prices, rewards, requirements, ranks and quests against fixed expected numbers. Most tests call
 * Loaded first, so the profile exists before Resource or Payer is read. Tests that need their own
 * profile write Profile.json into Play.DataPath and restart the scene before reading data. State
 * is shared through files on disk and static service lookups, so the order of steps inside each
 * test matters.
 */
using System.Collections.Generic;
using System.IO;
using CyreLor;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DataTests
    {
        /// <summary>
        /// Reads whatever profile the running scene has loaded, so it is only meaningful after
        /// Loaded or a restart.
        /// </summary>
        private static DataResource Resource(string id) => ReferenceType.Resources.GetData<DataResource>(id);

        /// <summary>
        /// Expression-bodied, so the instance lookup runs again on every read and no instance is
        /// cached across Play.Restart calls.
        /// </summary>
        private static IPayer Payer => StaticType.ProfileCommon.Instance<ProfileBase>();

        /// <summary>
        /// Every price built here has id "p", resourceType 1 and an empty discountId. With the
        /// default empty category, PayAPrice and CurrencyAnalytics expect a "Fix category! p" log
        /// line when it is paid.
        /// </summary>
        private static ReferencePriceResource Price(string resource, double amount, string category = "") =>
            new ReferencePriceResource(new Dictionary<string, object> { ["id"] = "p", ["resourceType"] = 1L, ["resourceId"] = resource, ["amount"] = amount, ["category"] = category, ["discountId"] = "" });

        /// <summary>The common scene, its profile loaded.</summary>
        private static void Loaded(string game = "common")
        {
            // The one-second wait is what the tests rely on for the profile to finish loading
            // before any data is read.
            Play.Start(game);
            Play.Do("wait 1");
        }

        /// <summary>
        /// Serialize must give back exactly the dictionary the entry was built from, including the
        /// long and bool value types.
        /// </summary>
        [Fact]
        public void ConfigEntriesRoundTrip()
        {
            Loaded();
            var entry = new Dictionary<string, object> { ["id"] = "resources.gold", ["order"] = 3L, ["type"] = 1L, ["icon"] = "gem", ["name"] = "gold",
                ["prefab"] = "Gold", ["defaultValue"] = 5L, ["isVisible"] = false, ["pageOnClick"] = 20L, ["itemType"] = 43L };
            var reference = new ReferenceResource(entry);
            Assert.Equal(entry, reference.Serialize());
            // The stored icon is joined with both parts by underscores: "gem" with "big" and
            // "gold" gives "gem_big_gold".
            Assert.Equal("gem_big_gold", reference.GetIcon("big", "gold"));
            // Data must be the very instance the loaded profile holds for this id.
            Assert.Same(Resource("resources.gold"), reference.Data);
        }

        [Fact]
        public void ConfigCollections()
        {
            Loaded();
            var table = ReferenceType.Resources.GetRefs<ReferenceResources>();
            // Capture starts before the failing lookup so its error line can be checked.
            var log = Log.Catch();
            // An unknown id yields null plus an error log line rather than an exception.
            Assert.Null(table.GetRef<ReferenceResource>("resources.none"));
            Assert.Contains("Error: Can't find resource: 'resources.none'", log.Lines);
            Assert.Equal("resources.time.daily", table.ItemsSorted[3].Id);
            var gold = table.GetRef<ReferenceResource>("resources.gold").Serialize();
            // Editing a serialized copy and passing it to Update replaces the entry with the same
            // id, so DefaultValue reads 7 afterwards.
            gold["defaultValue"] = 7L;
            table.Update(gold);
            Assert.Equal(7, table.GetRef<ReferenceResource>("resources.gold").DefaultValue);
            // NewItem returns a new dictionary whose id matches the daily time entry. Changing the
            // id before Update adds a fifth entry instead of overwriting one, and Remove by id
            // brings the count back to 4.
            Dictionary<string, object> copy = table.NewItem();
            Assert.Equal("resources.time.daily", copy["id"]);
            copy["id"] = "resources.wood";
            table.Update(copy);
            Assert.Equal(5, table.Items.Count);
            table.Remove("resources.wood");
            Assert.Equal(4, table.Items.Count);
        }

        [Fact]
        public void SharedTables()
        {
            Loaded();
            // Tables are looked up by ReferenceType in the shared container.
            var container = StaticType.ReferencesContainer.Instance<IReferencesContainer>();
            Assert.Equal(Page.GemShop, container.GetRefs<ReferenceResources>(ReferenceType.Resources).GetRef<ReferenceResource>("resources.gems").PageOnClick);
            Assert.False(container.GetRefs<ReferenceResources>(ReferenceType.Resources).GetRef<ReferenceResource>("resources.experience").IsVisible);
            Assert.Equal("Player", container.GetRefs<ReferenceStrings>(ReferenceType.Strings).GetRef<ReferenceString>("strings.name").DefaultValue);
            Assert.True(container.GetRefs<ReferenceBools>(ReferenceType.Bools).GetRef<ReferenceBool>("bools.settings.sound").DefaultValue);
            Assert.Single(container.GetRefs<ReferencePurchases>(ReferenceType.Purchases).Items);
            Assert.Single(container.GetRefs<ReferenceLongs>(ReferenceType.Longs).Items);
            Assert.Single(container.GetRefs<ReferenceDepartments>(ReferenceType.Department).Items);
            Assert.Single(container.GetRefs<ReferenceRooms>(ReferenceType.Room).Items);
            // Asking for a type whose table is of another class, or for a type with no table in
            // this scene, gives null.
            Assert.Null(container.GetRefs<ReferenceLongs>(ReferenceType.Bools));
            Assert.Null(container.GetRefs<ReferenceCollection>(ReferenceType.Units));
        }

        /// <summary>
        /// Each level wraps its children in an "items" list with id, referenceId and numeric type:
        /// one department, holding one bought room, holding one grade-3 workplace. Only gold is
        /// listed among resources, at 42.
        /// </summary>
        private const string ProfileFile = @"{""resources"": {""items"": [{""id"": ""0"", ""referenceId"": ""resources.gold"", ""type"": 1, ""value"": 42.0}]},
            ""departments"": {""items"": [{""id"": ""0"", ""referenceId"": ""departments.office"", ""type"": 11, ""rooms"": {""items"": [{""id"": ""0"", ""referenceId"": ""rooms.desk"",
            ""type"": 21, ""bought"": true, ""workplaces"": {""items"": [{""id"": ""0"", ""referenceId"": ""workplaces.chair"", ""type"": 35, ""grade"": 3}]}}]}}]}}";

        [Fact]
        public void ProfileLoad()
        {
            Play.Start("common");
            // Listeners are attached after Start but before the wait, so they hear the load
            // messages.
            var profile = Listener.On(StaticType.ProfileCommon);
            var ui = Listener.On(StaticType.UI);
            Play.Do("wait 1");
            Assert.Equal(new[] { Message.ProfileLoaded }, profile.Heard);
            // Progress reaches the UI as one-element arrays holding a float. The expected sequence
            // steps by sixths from 2/6 to 1 and then repeats 1.
            var progress = ui.Parameters.FindAll(p => p.Length == 1 && p[0] is float);
            Assert.Equal(new object[] { 2 / 6f, 3 / 6f, 4 / 6f, 5 / 6f, 1f, 1f }, progress.ConvertAll(p => p[0]));
            Assert.Contains(Message.ProfileLoaded, ui.Heard);
            // Gold is read from the written profile file (42) and Resources.json is removed. Gems,
            // absent from the file, still read 10 after the restart.
            File.WriteAllText(Path.Combine(Play.DataPath, "Profile.json"), ProfileFile);
            File.Delete(Path.Combine(Play.DataPath, "Resources.json"));
            Play.Restart("common");
            Assert.Equal(42, Resource("resources.gold").Value);
            Assert.Equal(10, Resource("resources.gems").Value);
            Assert.NotNull(ReferenceType.Department.GetDatas<DataDepartments>());
        }

        [Fact]
        public void CollectionsPerProfile()
        {
            Play.Start("common");
            // This time the profile file is written before the first restart, so the data below
            // comes from it.
            File.WriteAllText(Path.Combine(Play.DataPath, "Profile.json"), ProfileFile);
            Play.Restart("common");
            Play.Do("wait 1");
            // The file lists only gold, yet the collection holds four resources, so missing
            // entries are filled in on load.
            Assert.Equal(4, ReferenceType.Resources.GetDatas<DataResources>().Items.Count);
            Assert.NotNull(ReferenceType.Purchases.GetDatas<DataPurchases>());
            // The lookup walks department, rooms and room by reference id, mirroring the JSON
            // nesting.
            var room = ReferenceType.Department.GetData<DataDepartment>("departments.office").Rooms.GetItem<DataRoom>("rooms.desk");
            Assert.True(room.Bought);
            Assert.Equal(3, ((DataWorkplace)room.Workplaces.Items[0]).Grade);
            // The common scene has no units collection, so the lookup gives null.
            Assert.Null(ReferenceType.Units.GetDatas<DataCollection>());
        }

        [Fact]
        public void DataCollectionLoadAndSave()
        {
            Loaded();
            var resources = new DataResources();
            resources.Load(new Dictionary<string, object> { ["items"] = new List<object> {
                new Dictionary<string, object> { ["id"] = "9", ["referenceId"] = "resources.gems", ["type"] = 1L, ["value"] = 3.0 } } });
            // The loaded item keeps its id "9" and comes first. The other three resources follow
            // with ids "1", "2" and "3". Gold, not in the input, reads 100.
            Assert.Equal(new[] { "9", "1", "2", "3" }, resources.Items.ConvertAll(d => d.Id));
            Assert.Equal(100, resources.GetItem<DataResource>("resources.gold").Value);
            string file = Path.Combine(Play.DataPath, "Resources.json");
            resources.Save();
            Assert.Contains("\"9\"", File.ReadAllText(file));
            // After the file is deleted, a second Save does not recreate it, so Save writes only
            // when something changed since the last write. Send on an item makes the next Save
            // write again.
            File.Delete(file);
            resources.Save();
            Assert.False(File.Exists(file));
            resources.GetItem<DataResource>("resources.gold").Send();
            resources.Save();
            Assert.True(File.Exists(file));
        }

        [Fact]
        public void PriceDependenceAndExport()
        {
            Play.Start("common");
            File.WriteAllText(Path.Combine(Play.DataPath, "Profile.json"), ProfileFile);
            Play.Restart("common");
            Play.Do("wait 1");
            var profile = StaticType.ProfileCommon.Instance<ProfileBase>();
            Assert.Equal(0, profile.GetDependence(ReferenceType.Resources, "resources.gold"));
            Assert.StartsWith("{\"resources\":{\"items\":[{\"id\":\"0\",\"referenceId\":\"resources.gold\"", profile.GetJSON());
            Assert.Equal(new[] { "resources", "strings", "purchases", "departments" }, profile.GetJSONValues().Keys);
        }

        [Fact]
        public void Wallet()
        {
            Loaded();
            var gold = Resource("resources.gold");
            // Value follows both signed steps, 100 + 5 - 8 = 97. Score counts only the gain, 100 +
            // 5 = 105.
            gold.Increment(5);
            gold.Increment(-8);
            Assert.Equal((97d, 105d), (gold.Value, gold.Score));
            // Paying exactly the balance (97) is allowed; one more (98) is not.
            Assert.True(gold.CheckPay(Price("resources.gold", 97), Payer));
            Assert.False(gold.CheckPay(Price("resources.gold", 98), Payer));
            // 97 - 90 + 3 leaves 10.
            gold.Pay(Price("resources.gold", 90), Payer);
            gold.Reward(Price("resources.gold", 3), Payer);
            Assert.Equal(10, gold.Value);
        }

        [Fact]
        public void PlainValues()
        {
            Loaded();
            var daily = ReferenceType.Longs.GetData<DataLong>("longs.daily");
            long streak = daily.Value;
            // A long resource takes the reward amount truncated to a whole number: 2.9 adds 2 to
            // the streak.
            daily.Reward(Price("longs.daily", 2.9), Payer);
            Assert.Equal(streak + 2, daily.Value);
            // The profile value extends the table's "Player" default with an underscore suffix.
            Assert.StartsWith("Player_", ReferenceType.Strings.GetData<DataString>("strings.name").Value);
            var sound = ReferenceType.Bools.GetData<DataBool>("bools.settings.sound");
            var bools = ReferenceType.Bools.GetDatas<DataBools>();
            // Changed is cleared first so the final assertion shows that Set raised it again.
            bools.Changed = false;
            sound.Set(false);
            Assert.False(sound.Value);
            Assert.True(bools.Changed);
        }

        [Fact]
        public void PayAPrice()
        {
            Loaded();
            var log = Log.Catch();
            // 100 - 30 leaves 70. The empty category only logs a warning; the payment still goes
            // through.
            Assert.True(Price("resources.gold", 30).Pay(Payer));
            Assert.Equal(70, Resource("resources.gold").Value);
            Assert.Contains(log.Lines, l => l.Contains("Fix category! p"));
            // 11 gems against a balance of 10 fails and leaves the balance untouched.
            Assert.False(Price("resources.gems", 11).Pay(Payer));
            Assert.Equal(10, Resource("resources.gems").Value);
            var prices = new ReferencePrices();
            // Items are paid in order and paying stops at the first failure without undoing
            // earlier ones. 50 gold is taken (70 to 20), the 11 gems fail, and the last 10 gold is
            // never taken.
            prices.SetList(new List<ReferencePrice> { Price("resources.gold", 50), Price("resources.gems", 11), Price("resources.gold", 10) });
            Assert.False(prices.Pay(Payer));
            Assert.Equal(20, Resource("resources.gold").Value);
        }

        [Fact]
        public void Rewards()
        {
            // In mergegames, gems start at 10: the universal reward adds 4 and the resource reward
            // adds 6, giving 20.
            Loaded("mergegames");
            var universal = new ReferenceRewardUniversal(new Dictionary<string, object> { ["resourceType"] = 1L, ["resourceId"] = "resources.gems", ["amount"] = 4.0 });
            universal.Do(Payer);
            new ReferenceRewardResource(new Dictionary<string, object> { ["resourceType"] = 1L, ["resourceId"] = "resources.gems", ["amount"] = 6.0 }).Do(Payer);
            Assert.Equal(20, Resource("resources.gems").Value);
            // A ship must sit in a slot for the slots to earn anything.
            Own("units.ship003");
            double earning = ReferenceType.Slots.GetDatas<DataSlots>().EarningFullInSecond;
            Assert.True(earning > 0);
            // The earning reward equals per-second slot earnings times 14400 seconds, which is
            // four hours.
            Assert.Equal(earning * 14400, new ReferenceRewardEarning().GetAmount(Payer));
            var weights = new ReferenceRewardsWeight();
            var first = new ReferenceRewardWeight();
            var second = new ReferenceRewardWeight();
            // Prefabs.Set assigns the named members directly. The weight-0 item is never chosen in
            // either list order, so only the weight-3 item comes back.
            Prefabs.Set(first, "weight", 0L);
            Prefabs.Set(second, "weight", 3L);
            Prefabs.Set(weights, "items", new List<ReferenceRewardWeight> { first, second });
            Assert.Same(second, weights.GetOne());
            Prefabs.Set(weights, "items", new List<ReferenceRewardWeight> { second, first });
            Assert.Same(second, weights.GetOne());
        }

        [Fact]
        public void PriceFactory()
        {
            var prices = new ReferencePrices();
            // Only "price.none" is unknown, so it alone makes CreateItem return null. The other
            // five type strings each produce an object.
            foreach (string type in new[] { "price.resource", "price.ads", "reward.slot", "reward.spawn", "reward.resource", "price.none" })
            {
                Assert.Equal(type == "price.none", prices.CreateItem(new Dictionary<string, object> { ["priceType"] = type }) == null);
            }
            Assert.IsType<ReferencePriceAds>(prices.CreateItem(new Dictionary<string, object> { ["priceType"] = "price.ads" }));
        }

        [Fact]
        public void CooldownRequirement()
        {
            Loaded();
            // The cooldown is measured from the timestamp stored in the daily time resource.
            var requirement = new RequirementTimeResource(new Dictionary<string, object> { ["timeResource"] = "resources.time.daily", ["seconds"] = 15L, ["label"] = "wait {0}" });
            var stamp = Resource("resources.time.daily");
            double now = ExtensionsBase.CurrentTime();
            // Stamped 10 s ago with a 15 s cooldown leaves 5 s (checked to three decimals). The
            // check fails, and the label shows the remaining time as "00:05".
            stamp.Set(now - 10);
            Assert.Equal(5, requirement.Left, 3);
            Assert.False(requirement.Check(Payer));
            Assert.Equal("wait 00:05", requirement.Text(Payer));
            // 40 s ago passes, and Count is 2 whole periods of 15 s. Update stamps the current
            // time again.
            stamp.Set(now - 40);
            Assert.True(requirement.Check(Payer));
            Assert.Equal(2, requirement.Count(Payer));
            requirement.Update(Payer);
            Assert.Equal(now, stamp.Value);
        }

        [Fact]
        public void MultiCurrencyCost()
        {
            // Cost converts to and from int implicitly; 250 round-trips as 250 credits.
            Cost cost = 250;
            int credits = cost;
            Assert.Equal(250, credits);
            // Asking a points-only cost for its credits price gives -1.
            Assert.Equal(-1, new Cost(ValutaName.Point, 5).GetCost(ValutaName.Credits));
            Assert.Equal(ValutaName.Credits, new Valuta(3).Name);
        }

        [Fact]
        public void Autosave()
        {
            Loaded();
            // A finished purchase is written to Purchases.json at once.
            ReferenceType.Purchases.GetData<DataPurchase>("purchases.gems.small").Final(Payer, "t1");
            Assert.Contains("\"t1\"", File.ReadAllText(Path.Combine(Play.DataPath, "Purchases.json")));
            // A resource increment is not in Resources.json yet; it appears only after the
            // 10-second wait, and the restart then reads 105.
            Resource("resources.gold").Increment(5);
            Assert.DoesNotContain("\"value\":105.0", File.ReadAllText(Path.Combine(Play.DataPath, "Resources.json")));
            Play.Do("wait 10");
            Play.Restart("common");
            Play.Do("wait 1");
            Assert.Equal(105, Resource("resources.gold").Value);
            // Gems read 60 here: the starting 10 plus the 50 granted by the one purchase made
            // above.
            Assert.Equal(60, Resource("resources.gems").Value);
            // The files service going away (the program closing) writes the change at once.
            Resource("resources.gold").Increment(5);
            // Destroying the Files component and running one frame writes the pending change, so
            // the restart reads 110.
            Object.Destroy(Host.Find("Services").GetComponent<Files>());
            Host.Frame();
            Play.Restart("common");
            Play.Do("wait 1");
            Assert.Equal(110, Resource("resources.gold").Value);
        }

        [Fact]
        public void PurchaseRecord()
        {
            Loaded();
            var purchase = ReferenceType.Purchases.GetData<DataPurchase>("purchases.gems.small");
            // Price and FullPrice both take the localized string, ISO takes the currency code and
            // LocalizedPrice takes the decimal amount.
            purchase.SetInfo(new InAppItem("purchases.gems.small", "Gems", "1,99 €", "EUR", 1.99m, null, true));
            Assert.Equal(("1,99 €", "1,99 €", "EUR", 1.99m), (purchase.Price, purchase.FullPrice, purchase.ISO, purchase.LocalizedPrice));
            // Each Final appends its transaction id and raises Count. Gems go from 10 to 110
            // because each purchase grants 50.
            purchase.Final(Payer, "t1");
            purchase.Final(Payer, "t2");
            Assert.Equal(2, purchase.Count);
            Assert.Equal(new List<string> { "t1", "t2" }, purchase.Transactions);
            Assert.Equal(110, Resource("resources.gems").Value);
            // Return takes Count back to 0 after two purchases.
            purchase.Return(Payer);
            Assert.Equal(0, purchase.Count);
        }

        [Fact]
        public void PeriodicRewardAndSaleCountdown()
        {
            Loaded();
            var purchase = ReferenceType.Purchases.GetData<DataPurchase>("purchases.gems.small");
            // The same rewards object held by the reference is returned, and gems then read 60 (10
            // + 50).
            Assert.Same(purchase.Reference.Rewards, purchase.GetPeriodic(Payer));
            Assert.Equal(60, Resource("resources.gems").Value);
            // SaleLeftTime reports -1 for this purchase.
            Assert.Equal(-1, purchase.SaleLeftTime(Payer));
        }

        /// <summary>
        /// Records each event instead of sending it. Tests add it on a new GameObject and then
        /// inspect Events.
        /// </summary>
        private class Analytics : AnalitycsBase
        {
            public readonly List<(string, Dictionary<string, object>)> Events = new List<(string, Dictionary<string, object>)>();
            public override void SendEvent(string eventName, Dictionary<string, object> data) => Events.Add((eventName, data));
        }

        [Fact]
        public void CurrencyAnalytics()
        {
            Loaded();
            var analytics = new GameObject("Analytics").AddComponent<Analytics>();
            // Of the three payments, only the 4 gems with a category produce an event. The
            // experience payment of 0 adds none, and the gold payment with an empty category only
            // logs the warning while still taking 1 gold (100 to 99).
            Price("resources.gems", 4, "shop_units").Pay(Payer);
            Price("resources.experience", 0, "shop_units").Pay(Payer);
            var log = Log.Catch();
            Price("resources.gold", 1).Pay(Payer);
            var (name, data) = Assert.Single(analytics.Events);
            Assert.Equal("hard_currency", name);
            Assert.Equal(new Dictionary<string, object> { ["category"] = "shop_units", ["item_id"] = "p", ["value"] = 4.0 }, data);
            Assert.Contains(log.Lines, l => l.Contains("Fix category! p"));
            Assert.Equal(99, Resource("resources.gold").Value);
        }

        [Fact]
        public void AdPrice()
        {
            Loaded();
            var price = new ReferencePriceAds(new Dictionary<string, object> { ["id"] = "ads", ["resourceType"] = 1L, ["resourceId"] = "resources.gems", ["amount"] = 0.0,
                ["placementId"] = "rewardedVideo", ["amountText"] = "label_free", ["requirement"] = new Dictionary<string, object> { ["timeResource"] = "resources.time.daily", ["seconds"] = 60L } });
            // A zero timestamp makes the 60 s cooldown long past, so the first Pay is accepted.
            Resource("resources.time.daily").Set(0);
            bool? shown = null;
            // The callback receives the ad result only after the scene has run for a second.
            Assert.True(price.Pay(Payer, result => shown = result));
            Play.Do("wait 1");
            Assert.True(shown);
            // Paying again straight after is refused.
            Assert.False(price.Pay(Payer));
            // The amount string is the translated amountText rather than the numeric amount.
            Assert.Equal("label_free".Translate(), price.GetAmountString(Payer));
        }

        [Fact]
        public void DailyLoginStreak()
        {
            Loaded();
            var daily = ReferenceType.Longs.GetData<DataLong>("longs.daily");
            var time = Resource("resources.time.daily");
            double now = ExtensionsBase.CurrentTime();
            // A fresh profile starts the streak at 1 and stamps the daily time within the last
            // five seconds.
            Assert.Equal(1, daily.Value);
            Assert.InRange(time.Value, now - 5, now);
            // 20 h since the last login keeps the streak at 1, 30 h raises it to 2, and 50 h
            // resets it to 1.
            foreach ((double hours, long streak) in new[] { (20.0, 1L), (30.0, 2L), (50.0, 1L) })
            {
                time.Set(ExtensionsBase.CurrentTime() - hours * 3600);
                // The 10-second wait lets the changed timestamp be written before the restart
                // reads it.
                Play.Do("wait 10");
                Play.Restart("common");
                Play.Do("wait 1");
                daily = ReferenceType.Longs.GetData<DataLong>("longs.daily");
                time = Resource("resources.time.daily");
                Assert.Equal(streak, daily.Value);
            }
            // Each restart stamps the daily time to now.
            Assert.InRange(time.Value, ExtensionsBase.CurrentTime() - 5, ExtensionsBase.CurrentTime());
        }

        /// <summary>
        /// The id equals the resource id.
        /// </summary>
        private static Dictionary<string, object> Reward(string type, string resource, double amount) =>
            new Dictionary<string, object> { ["id"] = resource, ["priceType"] = type, ["resourceType"] = 1L, ["resourceId"] = resource, ["amount"] = amount };

        [Fact]
        public void RankCostAndRewards()
        {
            var rank = new ReferenceRank(new Dictionary<string, object> { ["id"] = "ranks.003", ["level"] = 3L, ["cost"] = 5.0, ["rewards"] = new Dictionary<string, object> {
                ["items"] = new List<object> { Reward("reward.universal", "resources.gold", 10), Reward("reward.universal", "resources.gems", 0), Reward("reward.slot", "slots", 1) } } });
            // The computed Cost ignores the dictionary's "cost" of 5.0: level 3 gives 4000 and
            // level 2 gives 1200.
            Assert.Equal(4000, rank.Cost);
            Assert.Equal(1200, new ReferenceRank(new Dictionary<string, object> { ["level"] = 2L, ["rewards"] = new Dictionary<string, object>() }).Cost);
            var rewards = rank.Rewards.Items.ConvertAll(r => (ReferencePrice)r);
            // The universal reward with 0 gems is dropped, leaving two rewards, and every kept
            // reward gets the "level_up" category.
            Assert.Equal(new[] { "reward.universal", "reward.slot" }, rewards.ConvertAll(r => r.PriceType));
            Assert.All(rewards, r => Assert.Equal("level_up", r.Category));
        }

        [Fact]
        public void QuestNaming()
        {
            Play.Start("common");
            // Example.CommonScene.Table loads the quests table under the "MergeGames" name.
            var quests = (ReferenceQuests)Example.CommonScene.Table(typeof(ReferenceQuests), "quests", "MergeGames");
            var quest = quests.GetRef<ReferenceQuest>("quests.daily");
            // Names are derived from ids: "quests.daily" gives "quests.daily.name", and grade 1
            // gets id "quests.daily.grades.1" with its reward id ending in ".reward".
            Assert.Equal("quests.daily.name", quest.Name);
            var grade = quest.Grades.ItemsByLevel[1];
            Assert.Equal(("quests.daily.grades.1", "quest.long.description", "quests.daily.grades.1.reward"), (grade.Id, grade.Name, ((ReferencePrice)grade.Reward).Id));
            Dictionary<string, object> added = quests.NewItem();
            // NewItem proposes the next unit quest, for units.ship007.
            Assert.Equal(("quests.unit007", "units.ship007", "quests.unit007.name"), (added["id"], added["unitId"], added["name"]));
        }

        private static DataUnit Unit(string id) => ReferenceType.Units.GetData<DataUnit>(id);

        /// <summary>
        /// Places the unit, marked as bought, in the first free slot the slots collection returns.
        /// </summary>
        private static void Own(string unitId) => ReferenceType.Slots.GetDatas<DataSlots>().GetFree().SetUnit(unitId, UnitAction.Bought);

        [Fact]
        public void Discount()
        {
            Loaded("mergegames");
            var price = Price("resources.gold", 100);
            price.DiscountId = "permanentBonuses.unitsDiscount";
            // With the bonus at its starting grade, 100 stays 100. Setting the discount to 0.2
            // gives 100 × 0.8 = 80.
            Assert.Equal(100, price.GetAmount(Payer));
            ReferenceType.PermatentBonuses.GetData<DataPermanentBonus>(price.DiscountId).CurrentGrade.Settings[SettingName.Discount].current = 0.2f;
            Assert.Equal(80, price.GetAmount(Payer));
        }

        [Fact]
        public void DependentAndTablePrices()
        {
            Loaded("mergegames");
            var depends = new Dictionary<string, object> { ["resourceType"] = 1L, ["resourceId"] = "resources.gold", ["amount"] = 100.0, ["q"] = 1.5,
                ["dependenceReferenceType"] = 33L, ["dependenceReferenceId"] = "units.ship001" };
            var table = new ReferencePriceTable(depends);
            Prefabs.Set(table, "amounts", new long[0]);
            // An empty amounts table gives 0.
            Assert.Equal(0, table.GetAmount(Payer));
            Prefabs.Set(table, "amounts", new long[] { 5, 10, 20 });
            Unit("units.ship001").IncrementBuyNumber();
            Unit("units.ship001").IncrementBuyNumber();
            // After two buys, the geometric price is 100 × 1.5² = 225, and the table picks index
            // 2, which is 20.
            Assert.Equal(225, new ReferencePriceGeometryProgression(depends).GetAmount(Payer));
            Assert.Equal(20, table.GetAmount(Payer));
            Unit("units.ship001").IncrementBuyNumber();
            // A third buy points past the table's end, and the last entry, 20, is still returned.
            Assert.Equal(20, table.GetAmount(Payer));
            var units = new ReferencePriceResource(new Dictionary<string, object> { ["resourceType"] = 33L, ["resourceId"] = "units.ship002", ["amount"] = 5.0, ["icon"] = "" });
            Own("units.ship002");
            Own("units.ship002");
            // Unit prices show owned/required, so two owned ships against 5 read "2/5". An empty
            // icon falls back to the unit reference's icon.
            Assert.Equal("2/5", units.GetAmountString(Payer));
            Assert.Equal(units.ReferenceResource.Icon, units.Icon);
        }

        [Fact]
        public void UnlockRequirements()
        {
            Loaded("mergegames");
            var requirement = new RequirementQuestComplete(new Dictionary<string, object> { ["questId"] = "quests.daily", ["level"] = 0L, ["label"] = "" });
            // An empty questId passes at once, with Percent 1 and Count 0.
            var free = new RequirementQuestComplete(new Dictionary<string, object> { ["questId"] = "", ["level"] = 0L, ["label"] = "" });
            Assert.Equal((true, 1d, 0d), (free.Check(Payer), free.Percent(Payer), free.Count(Payer)));
            Assert.False(requirement.Check(Payer));
            // Quest level 0 against the required level reads "1/2" and 0.5. Raising the quest
            // data's Level to 1 makes the check pass.
            Assert.Equal(("1/2", 0.5), (requirement.Text(Payer), requirement.Percent(Payer)));
            ReferenceType.Quests.GetData<DataQuest>("quests.daily").Level = 1;
            Assert.True(requirement.Check(Payer));
        }

        [Fact]
        public void UnitRequirements()
        {
            Loaded("mergegames");
            RequirementUnitLevel Level(long level, bool equal = false)
            {
                var data = new Dictionary<string, object> { ["unitLevel"] = level };
                return equal ? new RequirementUnitLevelEqual(data) : new RequirementUnitLevel(data);
            }
            // At start, a level-1 unit counts as owned, so level 1 passes and level 2 does not.
            Assert.True(Level(1).Check(Payer));
            Assert.False(Level(2).Check(Payer));
            // Level 99 shows the lock icon, and level 2 shows the hidden icon of that level's
            // unit.
            Assert.Equal("UI/Icons/Icon_lock", Level(99).Icon);
            Assert.Equal(Level(2).ReferenceUnit.IconHidden, Level(2).Icon);
            Own("units.ship002");
            Assert.True(Level(2).Check(Payer));
            // Once ship002 is owned, the plain check passes. The Equal variant passes only until
            // ship003 is owned.
            Assert.True(Level(2, true).Check(Payer));
            Own("units.ship003");
            Assert.False(Level(2, true).Check(Payer));
        }

        [Fact]
        public void RankTable()
        {
            Loaded("mergegames");
            var ranks = ReferenceType.Ranks.GetRefs<ReferenceRanks>().Items.ConvertAll(r => (ReferenceRank)r);
            // mergegames has 100 ranks. The third, ranks.003, costs 1740, and the fourth costs
            // 2523.
            Assert.Equal(100, ranks.Count);
            Assert.Equal(("ranks.003", 3L, 1740d), (ranks[2].Id, ranks[2].Level, ranks[2].Cost));
            Assert.Equal(("ranks.0012", 2523d), (ranks[11].Id, ranks[3].Cost));
            // CROWD defines three ranks: the third is kept and the generated ones follow it.
            Loaded("crowd");
            ranks = ReferenceType.Ranks.GetRefs<ReferenceRanks>().Items.ConvertAll(r => (ReferenceRank)r);
            // In crowd, the third rank keeps its own icon and the generated ranks continue from
            // level 4.
            Assert.Equal((100, "UI/Icons/Ranks/rank_3", "ranks.004", 4L), (ranks.Count, ranks[2].Icon, ranks[3].Id, ranks[3].Level));
        }

        [Fact]
        public void ExperienceAndLevelUp()
        {
            Loaded("mergegames");
            var ranks = StaticType.RankSystem.Instance<IRankSystem>();
            Assert.Equal(1, ranks.Current.Level);
            var analytics = new GameObject("Analytics").AddComponent<Analytics>();
            var heard = Listener.On(StaticType.RankSystem);
            var ui = Listener.On(StaticType.UI);
            // 1800 experience lies between 1740 and 2523, so rank 1 jumps straight to rank 3. Only
            // one RankUp message is heard, and gems go from 10 to 15.
            Resource("resources.experience").Increment(1800);
            Assert.Equal(3, ranks.Current.Level);
            Assert.Equal((1740f, 1800f, 2523f), (ranks.Current.Expa.min, ranks.Current.Expa.current, ranks.Current.Expa.Max));
            Assert.Equal(15, Resource("resources.gems").Value);
            Assert.Equal(new[] { Message.RankUp }, heard.Heard);
            // The last analytics event is "level_unlock" carrying level_id 3.
            Assert.Equal(("level_unlock", 3L), (analytics.Events[^1].Item1, analytics.Events[^1].Item2["level_id"]));
            Play.Do("wait 0.1");
            // A short wait is needed before the UI receives the LevelUp page with two parameters.
            Assert.Contains(ui.Parameters, p => p.Length == 2 && Page.LevelUp.Equals(p[0]));
            ranks.Reaction(Message.ServerClick);
            // 1800 + 1000 = 2800 passes 2523, giving rank 4.
            Resource("resources.experience").Increment(1000);
            Assert.Equal(new[] { Message.RankUp }, heard.Heard);
            Assert.Equal(4, ranks.Current.Level);
            // Past the last rank's cost the player holds the last rank.
            Resource("resources.experience").Increment(3e9);
            Assert.Equal(100, ranks.Current.Level);
        }

        [Fact]
        public void QuestProgress()
        {
            Loaded("mergegames");
            var quest = ReferenceType.Quests.GetData<DataQuest>("quests.daily");
            // The daily quest's Amount follows the longs.daily value.
            Assert.Equal(1, quest.Amount);
            ReferenceType.Longs.GetData<DataLong>("longs.daily").Set(4);
            Assert.Equal(4, quest.Amount);
            var requirement = Prefabs.Get<RequirementTimeResource>(quest.Reference, "requirement");
            // The quest's requirement is redirected to the daily time resource with a one-hour
            // cooldown. Init then resets Amount to 0 and stamps the exact current time.
            requirement.TimeResource = "resources.time.daily";
            requirement.Seconds = 3600;
            quest.Init(Payer);
            Assert.Equal(0, quest.Amount);
            Assert.Equal(ExtensionsBase.CurrentTime(), Resource("resources.time.daily").Value);
            DataQuest Quest(string id) => ReferenceType.Quests.GetData<DataQuest>(id);
            Assert.Equal(1, Quest("quests.rank").Amount);
            // 1200 experience reaches rank 2, which completes the rank quest. Two ads and one
            // owned ship004 drive the other two quests.
            Resource("resources.experience").Increment(1200);
            Resource("resources.ads").Increment(2);
            Unit("units.ship004").IncrementOwnNumber(false);
            Assert.Equal((2d, QuestState.Completed, 2d, 1d), (Quest("quests.rank").Amount, Quest("quests.rank").State, Quest("quests.ads").Amount, Quest("quests.unit004").Amount));
        }

        [Fact]
        public void QuestCompletionAndCollect()
        {
            Loaded("mergegames");
            var quest = ReferenceType.Quests.GetData<DataQuest>("quests.daily");
            var daily = ReferenceType.Longs.GetData<DataLong>("longs.daily");
            Assert.Equal((1d, QuestState.Started), (quest.Amount, quest.State));
            // A streak of 2 completes the daily quest.
            daily.Set(2);
            Assert.Equal(QuestState.Completed, quest.State);
            // Collect grants the reward (gems 10 to 13), raises Level to 1 and restarts the quest.
            quest.Collect(Payer);
            Assert.Equal((13d, 1L, QuestState.Started), (Resource("resources.gems").Value, quest.Level, quest.State));
            daily.Set(6);
            // With a streak of 6, a second Collect adds 10 gems to reach 23 and leaves Amount at 5
            // in the Collected state.
            quest.Collect(Payer);
            Assert.Equal((23d, 5d, QuestState.Collected), (Resource("resources.gems").Value, quest.Amount, quest.State));
        }
    }
}
