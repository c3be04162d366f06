using System.Collections.Generic;
using System.IO;
using CyreLor;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DataTests
    {
        private static DataResource Resource(string id) => ReferenceType.Resources.GetData<DataResource>(id);

        private static IPayer Payer => StaticType.ProfileCommon.Instance<ProfileBase>();

        private static ReferencePriceResource Price(string resource, double amount, string category = "") =>
            new ReferencePriceResource(new Dictionary<string, object> { ["id"] = "p", ["resourceType"] = 1L, ["resourceId"] = resource, ["amount"] = amount, ["category"] = category, ["discountId"] = "" });

        /// <summary>The common scene, its profile loaded.</summary>
        private static void Loaded(string game = "common")
        {
            Play.Start(game);
            Play.Do("wait 1");
        }

        [Fact]
        public void ConfigEntriesRoundTrip()
        {
            Loaded();
            var entry = new Dictionary<string, object> { ["id"] = "resources.gold", ["order"] = 3L, ["type"] = 1L, ["icon"] = "gem", ["name"] = "gold",
                ["prefab"] = "Gold", ["defaultValue"] = 5L, ["isVisible"] = false, ["pageOnClick"] = 20L, ["itemType"] = 43L };
            var reference = new ReferenceResource(entry);
            Assert.Equal(entry, reference.Serialize());
            Assert.Equal("gem_big_gold", reference.GetIcon("big", "gold"));
            Assert.Same(Resource("resources.gold"), reference.Data);
        }

        [Fact]
        public void ConfigCollections()
        {
            Loaded();
            var table = ReferenceType.Resources.GetRefs<ReferenceResources>();
            var log = Log.Catch();
            Assert.Null(table.GetRef<ReferenceResource>("resources.none"));
            Assert.Contains("Error: Can't find resource: 'resources.none'", log.Lines);
            Assert.Equal("resources.time.daily", table.ItemsSorted[3].Id);
            var gold = table.GetRef<ReferenceResource>("resources.gold").Serialize();
            gold["defaultValue"] = 7L;
            table.Update(gold);
            Assert.Equal(7, table.GetRef<ReferenceResource>("resources.gold").DefaultValue);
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
            var container = StaticType.ReferencesContainer.Instance<IReferencesContainer>();
            Assert.Equal(Page.GemShop, container.GetRefs<ReferenceResources>(ReferenceType.Resources).GetRef<ReferenceResource>("resources.gems").PageOnClick);
            Assert.False(container.GetRefs<ReferenceResources>(ReferenceType.Resources).GetRef<ReferenceResource>("resources.experience").IsVisible);
            Assert.Equal("Player", container.GetRefs<ReferenceStrings>(ReferenceType.Strings).GetRef<ReferenceString>("strings.name").DefaultValue);
            Assert.True(container.GetRefs<ReferenceBools>(ReferenceType.Bools).GetRef<ReferenceBool>("bools.settings.sound").DefaultValue);
            Assert.Single(container.GetRefs<ReferencePurchases>(ReferenceType.Purchases).Items);
            Assert.Single(container.GetRefs<ReferenceLongs>(ReferenceType.Longs).Items);
            Assert.Single(container.GetRefs<ReferenceDepartments>(ReferenceType.Department).Items);
            Assert.Single(container.GetRefs<ReferenceRooms>(ReferenceType.Room).Items);
            Assert.Null(container.GetRefs<ReferenceLongs>(ReferenceType.Bools));
            Assert.Null(container.GetRefs<ReferenceCollection>(ReferenceType.Units));
        }

        private const string ProfileFile = @"{""resources"": {""items"": [{""id"": ""0"", ""referenceId"": ""resources.gold"", ""type"": 1, ""value"": 42.0}]},
            ""departments"": {""items"": [{""id"": ""0"", ""referenceId"": ""departments.office"", ""type"": 11, ""rooms"": {""items"": [{""id"": ""0"", ""referenceId"": ""rooms.desk"",
            ""type"": 21, ""bought"": true, ""workplaces"": {""items"": [{""id"": ""0"", ""referenceId"": ""workplaces.chair"", ""type"": 35, ""grade"": 3}]}}]}}]}}";

        [Fact]
        public void ProfileLoad()
        {
            Play.Start("common");
            var profile = Listener.On(StaticType.ProfileCommon);
            var ui = Listener.On(StaticType.UI);
            Play.Do("wait 1");
            Assert.Equal(new[] { Message.ProfileLoaded }, profile.Heard);
            var progress = ui.Parameters.FindAll(p => p.Length == 1 && p[0] is float);
            Assert.Equal(new object[] { 2 / 6f, 3 / 6f, 4 / 6f, 5 / 6f, 1f, 1f }, progress.ConvertAll(p => p[0]));
            Assert.Contains(Message.ProfileLoaded, ui.Heard);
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
            File.WriteAllText(Path.Combine(Play.DataPath, "Profile.json"), ProfileFile);
            Play.Restart("common");
            Play.Do("wait 1");
            Assert.Equal(4, ReferenceType.Resources.GetDatas<DataResources>().Items.Count);
            Assert.NotNull(ReferenceType.Purchases.GetDatas<DataPurchases>());
            var room = ReferenceType.Department.GetData<DataDepartment>("departments.office").Rooms.GetItem<DataRoom>("rooms.desk");
            Assert.True(room.Bought);
            Assert.Equal(3, ((DataWorkplace)room.Workplaces.Items[0]).Grade);
            Assert.Null(ReferenceType.Units.GetDatas<DataCollection>());
        }

        [Fact]
        public void DataCollectionLoadAndSave()
        {
            Loaded();
            var resources = new DataResources();
            resources.Load(new Dictionary<string, object> { ["items"] = new List<object> {
                new Dictionary<string, object> { ["id"] = "9", ["referenceId"] = "resources.gems", ["type"] = 1L, ["value"] = 3.0 } } });
            Assert.Equal(new[] { "9", "1", "2", "3" }, resources.Items.ConvertAll(d => d.Id));
            Assert.Equal(100, resources.GetItem<DataResource>("resources.gold").Value);
            string file = Path.Combine(Play.DataPath, "Resources.json");
            resources.Save();
            Assert.Contains("\"9\"", File.ReadAllText(file));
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
            gold.Increment(5);
            gold.Increment(-8);
            Assert.Equal((97d, 105d), (gold.Value, gold.Score));
            Assert.True(gold.CheckPay(Price("resources.gold", 97), Payer));
            Assert.False(gold.CheckPay(Price("resources.gold", 98), Payer));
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
            daily.Reward(Price("longs.daily", 2.9), Payer);
            Assert.Equal(streak + 2, daily.Value);
            Assert.StartsWith("Player_", ReferenceType.Strings.GetData<DataString>("strings.name").Value);
            var sound = ReferenceType.Bools.GetData<DataBool>("bools.settings.sound");
            var bools = ReferenceType.Bools.GetDatas<DataBools>();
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
            Assert.True(Price("resources.gold", 30).Pay(Payer));
            Assert.Equal(70, Resource("resources.gold").Value);
            Assert.Contains(log.Lines, l => l.Contains("Fix category! p"));
            Assert.False(Price("resources.gems", 11).Pay(Payer));
            Assert.Equal(10, Resource("resources.gems").Value);
            var prices = new ReferencePrices();
            prices.SetList(new List<ReferencePrice> { Price("resources.gold", 50), Price("resources.gems", 11), Price("resources.gold", 10) });
            Assert.False(prices.Pay(Payer));
            Assert.Equal(20, Resource("resources.gold").Value);
        }

        [Fact]
        public void Rewards()
        {
            Loaded();
            var universal = new ReferenceRewardUniversal(new Dictionary<string, object> { ["resourceType"] = 1L, ["resourceId"] = "resources.gems", ["amount"] = 4.0 });
            universal.Do(Payer);
            new ReferenceRewardResource(new Dictionary<string, object> { ["resourceType"] = 1L, ["resourceId"] = "resources.gems", ["amount"] = 6.0 }).Do(Payer);
            Assert.Equal(20, Resource("resources.gems").Value);
            var weights = new ReferenceRewardsWeight();
            var first = new ReferenceRewardWeight();
            var second = new ReferenceRewardWeight();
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
            var requirement = new RequirementTimeResource(new Dictionary<string, object> { ["timeResource"] = "resources.time.daily", ["seconds"] = 15L, ["label"] = "wait {0}" });
            var stamp = Resource("resources.time.daily");
            double now = ExtensionsBase.CurrentTime();
            stamp.Set(now - 10);
            Assert.Equal(5, requirement.Left, 3);
            Assert.False(requirement.Check(Payer));
            Assert.Equal("wait 00:05", requirement.Text(Payer));
            stamp.Set(now - 40);
            Assert.True(requirement.Check(Payer));
            Assert.Equal(2, requirement.Count(Payer));
            requirement.Update(Payer);
            Assert.Equal(now, stamp.Value);
        }

        [Fact]
        public void MultiCurrencyCost()
        {
            Cost cost = 250;
            int credits = cost;
            Assert.Equal(250, credits);
            Assert.Equal(-1, new Cost(ValutaName.Point, 5).GetCost(ValutaName.Credits));
            Assert.Equal(ValutaName.Credits, new Valuta(3).Name);
        }

        [Fact]
        public void Autosave()
        {
            Loaded();
            ReferenceType.Purchases.GetData<DataPurchase>("purchases.gems.small").Final(Payer, "t1");
            Assert.Contains("\"t1\"", File.ReadAllText(Path.Combine(Play.DataPath, "Purchases.json")));
            Resource("resources.gold").Increment(5);
            Assert.DoesNotContain("105", File.ReadAllText(Path.Combine(Play.DataPath, "Resources.json")));
            Play.Do("wait 10");
            Play.Restart("common");
            Play.Do("wait 1");
            Assert.Equal(105, Resource("resources.gold").Value);
            Assert.Equal(60, Resource("resources.gems").Value);
        }

        [Fact]
        public void PurchaseRecord()
        {
            Loaded();
            var purchase = ReferenceType.Purchases.GetData<DataPurchase>("purchases.gems.small");
            purchase.SetInfo(new InAppItem("purchases.gems.small", "Gems", "1,99 €", "EUR", 1.99m, null, true));
            Assert.Equal(("1,99 €", "1,99 €", "EUR", 1.99m), (purchase.Price, purchase.FullPrice, purchase.ISO, purchase.LocalizedPrice));
            purchase.Final(Payer, "t1");
            purchase.Final(Payer, "t2");
            Assert.Equal(2, purchase.Count);
            Assert.Equal(new List<string> { "t1", "t2" }, purchase.Transactions);
            Assert.Equal(110, Resource("resources.gems").Value);
            purchase.Return(Payer);
            Assert.Equal(0, purchase.Count);
        }

        [Fact]
        public void PeriodicRewardAndSaleCountdown()
        {
            Loaded();
            var purchase = ReferenceType.Purchases.GetData<DataPurchase>("purchases.gems.small");
            Assert.Same(purchase.Reference.Rewards, purchase.GetPeriodic(Payer));
            Assert.Equal(60, Resource("resources.gems").Value);
            Assert.Equal(-1, purchase.SaleLeftTime(Payer));
        }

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
            Resource("resources.time.daily").Set(0);
            bool? shown = null;
            Assert.True(price.Pay(Payer, result => shown = result));
            Play.Do("wait 1");
            Assert.True(shown);
            Assert.False(price.Pay(Payer));
            Assert.Equal("label_free".Translate(), price.GetAmountString(Payer));
        }

        [Fact]
        public void DailyLoginStreak()
        {
            Loaded();
            var daily = ReferenceType.Longs.GetData<DataLong>("longs.daily");
            var time = Resource("resources.time.daily");
            double now = ExtensionsBase.CurrentTime();
            Assert.Equal(1, daily.Value);
            Assert.InRange(time.Value, now - 5, now);
            foreach ((double hours, long streak) in new[] { (20.0, 1L), (30.0, 2L), (50.0, 1L) })
            {
                time.Set(ExtensionsBase.CurrentTime() - hours * 3600);
                Play.Do("wait 10");
                Play.Restart("common");
                Play.Do("wait 1");
                daily = ReferenceType.Longs.GetData<DataLong>("longs.daily");
                time = Resource("resources.time.daily");
                Assert.Equal(streak, daily.Value);
            }
            Assert.InRange(time.Value, ExtensionsBase.CurrentTime() - 5, ExtensionsBase.CurrentTime());
        }

        private static Dictionary<string, object> Reward(string type, string resource, double amount) =>
            new Dictionary<string, object> { ["id"] = resource, ["priceType"] = type, ["resourceType"] = 1L, ["resourceId"] = resource, ["amount"] = amount };

        [Fact]
        public void RankCostAndRewards()
        {
            var rank = new ReferenceRank(new Dictionary<string, object> { ["id"] = "ranks.003", ["level"] = 3L, ["cost"] = 5.0, ["rewards"] = new Dictionary<string, object> {
                ["items"] = new List<object> { Reward("reward.universal", "resources.gold", 10), Reward("reward.universal", "resources.gems", 0), Reward("reward.slot", "slots", 1) } } });
            Assert.Equal(4000, rank.Cost);
            Assert.Equal(1200, new ReferenceRank(new Dictionary<string, object> { ["level"] = 2L, ["rewards"] = new Dictionary<string, object>() }).Cost);
            var rewards = rank.Rewards.Items.ConvertAll(r => (ReferencePrice)r);
            Assert.Equal(new[] { "reward.universal", "reward.slot" }, rewards.ConvertAll(r => r.PriceType));
            Assert.All(rewards, r => Assert.Equal("level_up", r.Category));
        }

        [Fact]
        public void QuestNaming()
        {
            var quests = (ReferenceQuests)Example.CommonScene.Table(typeof(ReferenceQuests), "quests", "MergeGames");
            var quest = quests.GetRef<ReferenceQuest>("quests.daily");
            Assert.Equal("quests.daily.name", quest.Name);
            var grade = quest.Grades.ItemsByLevel[1];
            Assert.Equal(("quests.daily.grades.1", "quest.long.description", "quests.daily.grades.1.reward"), (grade.Id, grade.Name, ((ReferencePrice)grade.Reward).Id));
            Dictionary<string, object> added = quests.NewItem();
            Assert.Equal(("quests.unit004", "units.ship004", "quests.unit004.name"), (added["id"], added["unitId"], added["name"]));
        }
    }
}
