using System.Collections.Generic;
using System.Linq;
using CyreLor;
using Xunit;

namespace Tests
{
    public class MergeBoardTests
    {
        private static DataSlots Slots => ReferenceType.Slots.GetDatas<DataSlots>();
        private static DataUnit Unit(int level) => ReferenceType.Units.GetData<DataUnit>($"units.ship{level:000}");
        private static ReferenceUnit Ref(int level) => ReferenceType.Units.GetRef<ReferenceUnit>($"units.ship{level:000}");
        private static DataSlot Slot(int i) => (DataSlot)Slots.Items[i];
        private static DataTutorial Tutorial => ReferenceType.Tutorials.GetData<DataTutorial>("tutorials.main");
        private static IPayer Payer => (IPayer)StaticType.ProfileCommon.Instance();
        private static DataResource Gold => ReferenceType.Resources.GetData<DataResource>("resources.gold");
        private static DataResource Gems => ReferenceType.Resources.GetData<DataResource>("resources.gems");

        // The board once the profile has loaded.
        private static void Board(bool tutorialDone = true)
        {
            Play.Start("mergegames");
            Play.Do("wait 1");
            Play.Agree();
            if (tutorialDone)
            {
                Tutorial.StepToSave = 7;
                Tutorial.IsCompleted = true;
            }
        }

        private const string B = "UIMain/Board(Clone)/";
        private static string View(int slot) => $"{B}Slots/Row[{slot / 2}]/Slot[{slot}]/Unit/ItemUnitMergeGames";
        private static T Find<T>(string path) => UnityEngine.Host.Find(path).GetComponent<T>();
        private static string Text(string path) => Find<TMPro.TMP_Text>(path).text;
        private static bool Active(string path) => UnityEngine.Host.Find(path).activeSelf;

        private static string[] Units() => Slots.Items.Select(s => ((DataSlot)s).UnitId).ToArray();

        [Fact]
        public void AutomaticDrops()
        {
            Board(false);
            Play.Do("wait 21");
            Assert.All(Units(), Assert.Null);
            Tutorial.Step = 6;
            Play.Do("wait 21");
            Assert.Equal(new[] { "units.ship001", null, null, null }, Units());
            Assert.Equal(UnitState.Hidden, Slot(0).State);
            for (int i = 1; i < 4; i++) Slot(i).SetUnit("units.ship001", UnitAction.Bought);
            Play.Do("wait 40");
            Slot(2).SetUnit(null, UnitAction.Removed);
            Play.Do("wait 1");
            Assert.Equal("units.ship001", Slot(2).UnitId);
        }

        [Fact]
        public void GoldenBoxAndForcedDrop()
        {
            Board();
            var generator = StaticType.CaseGenerator.Instance<ICaseGenerator>();
            generator.Generate();
            Assert.Equal(UnitBoxType.Usual, Slot(0).BoxType);
            generator.AddToQueue(1);
            generator.AddToQueue(1);
            Play.Do("wait 1.5");
            Assert.Equal(UnitBoxType.Gold, Slot(1).BoxType);
            Assert.Equal(UnitBoxType.Gold, Slot(2).BoxType);
        }

        [Fact]
        public void BoxContentRoll()
        {
            Board();
            var levels = ReferenceType.LevelSettings.GetRefs<ReferenceSettingsUnitLevels>().ItemsByLevel;
            var rolls = Enumerable.Range(0, 400).Select(i => levels[3].Generate(false).Level).ToList();
            Assert.InRange(rolls.Count(l => l == 1), 260, 340);
            Assert.Equal(400 - rolls.Count(l => l == 1), rolls.Count(l => l == 2));
            Assert.All(Enumerable.Range(0, 50), i => Assert.Contains(levels[3].Generate(true).Level, new long[] { 3, 4 }));
            Assert.Equal(20, levels[3].UsualTimer);
        }

        [Fact]
        public void CurrentLevelSettings()
        {
            Board();
            var helper = new ReferenceSettingsLevelHelper();
            Assert.Equal(1, helper.CurrentSettings.Level);
            Slot(0).SetUnit("units.ship001", UnitAction.Bought);
            Slot(1).SetUnit("units.ship003", UnitAction.Bought);
            Assert.Equal(1, helper.CurrentSettings.Level);
            Slot(2).SetUnit("units.ship002", UnitAction.Bought);
            Assert.Equal(3, helper.CurrentSettings.Level);
            Assert.Equal("units.ship001", helper.CurrentFastBuyUnitId);
        }

        [Fact]
        public void SlotContentChange()
        {
            Board();
            int merges = 0;
            ReferenceType.Units.GetDatas<DataUnits>().OnMerge += () => merges++;
            Slot(0).SetUnit("units.ship001", UnitAction.Bought);
            Assert.Equal((UnitState.Hidden, UnitBoxType.Shop, 1L), (Slot(0).State, Slot(0).BoxType, Unit(1).OwnNumber));
            Slot(1).SetUnit("units.ship001", UnitAction.Moved);
            Slot(0).SetUnit(null, UnitAction.Removed);
            Assert.Equal((UnitState.Normal, UnitState.Hidden, 1L), (Slot(1).State, Slot(0).State, Unit(1).OwnNumber));
            Slot(2).SetUnit("units.ship002", UnitAction.Merged);
            Assert.Equal((UnitState.Normal, 1, 1L), (Slot(2).State, merges, Unit(2).OwnNumber));
        }

        [Fact]
        public void UnitConfigNormalisation()
        {
            Board();
            ReferenceUnit unit = Ref(3);
            Assert.Equal(("units.ship003.name", "UI/Icons/Units/unit_3_slot", "UI/Icons/Units/unit_3_track"), (unit.Name, unit.IconSlot, unit.IconAction));
            Assert.Equal(1.3f, unit.Settings[SettingName.Speed].current, 4);
            Assert.Equal(19f / 1.3f, unit.Settings[SettingName.Earning].current, 4);
        }

        [Fact]
        public void NextAndUpgradeUnit()
        {
            Board();
            Assert.Same(Ref(2), Ref(1).NextUnit);
            Assert.Same(Ref(3), Ref(2).LevelUpUnit);
            Assert.Null(Ref(10).NextUnit);
            Dictionary<string, object> next = ReferenceType.Units.GetRefs<ReferenceUnits>().NewItem();
            Assert.Equal(("units.ship011", 11L), (next["id"], next["level"]));
        }

        [Fact]
        public void TrackCapacityAndBoardSize()
        {
            Board();
            Assert.Equal((4, 2L), (Slots.Items.Count, Slots.Spawns));
            Slots.IncrementSlots(20);
            Slots.IncrementSpawns(20);
            Assert.Equal((15, 10L), (Slots.Items.Count, Slots.Spawns));
            Slots.IncrementSlots(-2);
            Assert.Equal(13, Slots.Items.Count);
            Slots.IncrementSpawns(-8);
            for (int i = 0; i < 3; i++)
            {
                Slot(i).SetUnit("units.ship001", UnitAction.Moved);
                Slot(i).SetState(UnitState.Busy);
            }
            Assert.False(Slots.HasFreeWay);
            Slots.IncrementSpawns(-1);
            Assert.Equal(new[] { UnitState.Busy, UnitState.Normal, UnitState.Normal }, Enumerable.Range(0, 3).Select(i => Slot(i).State));
        }

        [Fact]
        public void SlotAndSpawnRewards()
        {
            Board();
            ReferenceType.Resources.GetData<DataResource>("resources.experience").Increment(1200);
            Assert.Equal((5, 3L), (Slots.Items.Count, Slots.Spawns));
            foreach (ReferencePrice reward in ReferenceType.Ranks.GetRef<ReferenceRank>("ranks.002").Rewards.Items) reward.Return(Payer);
            Assert.Equal((4, 2L), (Slots.Items.Count, Slots.Spawns));
        }

        [Fact]
        public void BonusTotals()
        {
            Board();
            var summary = StaticType.SummaryInfo.Instance<ISummaryInfo>();
            Assert.Equal(1f, summary.GetSummary(SettingName.Earning).Bonus);
            Assert.Null(summary.GetSummary(SettingName.Damage));
            ReferenceType.PermatentBonuses.GetData<DataPermanentBonus>("permanentBonuses.trackEarning").Grade = 1;
            Assert.Equal((1.5f, 1f), (summary.GetSummary(SettingName.Earning).Bonus, summary.GetSummary(SettingName.Speed).Bonus));
            Slot(0).SetUnit("units.ship003", UnitAction.Moved);
            Assert.Equal(19f / 1.3f * 1.5f, Unit(3).CurrentEarning, 4);
        }

        [Fact]
        public void BuyAUnit()
        {
            Board();
            Gold.Set(250);
            Assert.True(Unit(1).Buy(Payer, Slot(0), false));
            Assert.True(Unit(1).Buy(Payer, Slot(1), true));
            Assert.Equal((43d, 2L, UnitState.Hidden, UnitState.Normal), (Gold.Value, Unit(1).BuyNumber, Slot(0).State, Slot(1).State));
            Assert.Equal(114d, Ref(1).GetPrice(Payer).GetAmount(Payer));
            Assert.False(Unit(1).Buy(Payer, Slot(2), false));
            Assert.Equal((43d, null), (Gold.Value, Slot(2).UnitId));
        }

        [Fact]
        public void UnitPriceChoice()
        {
            Board();
            Assert.Equal("units.ship002.priceInGems", Ref(2).GetPrice(Payer).Id);
            Assert.Equal("units.ship001.price", Ref(1).GetPrice(Payer).Id);
            Slot(0).SetUnit("units.ship004", UnitAction.Moved);
            Slot(1).SetUnit("units.ship004", UnitAction.FastBought);
            Assert.Equal("units.ship002.price", Ref(2).GetPrice(Payer).Id);
            Assert.Equal("units.ship001.priceAds", Ref(1).GetPrice(Payer).Id);
        }

        [Fact]
        public void LevelUpAUnit()
        {
            Board();
            Slot(0).SetUnit("units.ship002", UnitAction.FastBought);
            Gems.Set(4);
            Assert.True(Unit(2).LevelUp(Payer, Slot(0), false));
            Assert.Equal((1d, "units.ship003", UnitState.Hidden), (Gems.Value, Slot(0).UnitId, Slot(0).State));
            Assert.False(Unit(3).LevelUp(Payer, Slot(0), false));
            Assert.True(Unit(3).LevelUp(Payer, Slot(0), true));
            Assert.Equal(("units.ship004", 1d), (Slot(0).UnitId, ReferenceType.Resources.GetData<DataResource>("resources.ads").Value));
        }

        [Fact]
        public void UnitsAsACurrency()
        {
            Board();
            Slot(1).SetUnit("units.ship002", UnitAction.Moved);
            Slot(3).SetUnit("units.ship002", UnitAction.Moved);
            IPrice price(double n) => new ReferencePriceResource { ResourceType = ReferenceType.Units, ResourceId = "units.ship002", Amount = n };
            Assert.False(price(3).Pay(Payer));
            Assert.True(price(2).Pay(Payer));
            Assert.All(Units(), Assert.Null);
        }

        [Fact]
        public void IncomeRate()
        {
            Board();
            Slot(0).SetUnit("units.ship001", UnitAction.Moved);
            Slot(1).SetUnit("units.ship003", UnitAction.Moved);
            Slot(1).SetState(UnitState.Busy);
            Assert.Equal(19, Slots.EarningInSecond, 4);
            Assert.Equal(23, Slots.EarningFullInSecond, 4);
        }

        [Fact]
        public void OnlinePayout()
        {
            Board();
            Slot(0).SetUnit("units.ship003", UnitAction.Moved);
            Assert.Equal(0, Slot(0).Earning(2));
            Slot(0).LastEarnedTS -= 100;
            Assert.Equal(19f / 1.3f * 100 * 2, Slot(0).Earning(2), 2);
            Assert.Equal(100 + 19f / 1.3f * 100, Gold.Value, 2);
            Assert.Equal(0, Slot(0).Earning(1));
        }

        [Fact]
        public void OfflineEarnings()
        {
            Board();
            Slot(0).SetUnit("units.ship003", UnitAction.Moved);
            Slot(0).SetState(UnitState.Busy);
            Slot(0).LastEarnedTS -= 100;
            double value = Slots.GetOfflineEarningValue();
            Assert.Equal(19f / 1.3f * 100, value, 2);
            Assert.True(Slots.GetOfflineEarning(Payer, OfflineEarningGettingType.Gems));
            Assert.Equal((100 + 3 * value, 0d), (Gold.Value, Gems.Value));
            Slots.OfflineEarned = 10;
            Assert.False(Slots.GetOfflineEarning(Payer, OfflineEarningGettingType.Gems));
            Assert.Equal(10, Slots.OfflineEarned);
            Assert.True(Slots.GetOfflineEarning(Payer, OfflineEarningGettingType.Ads));
            Assert.Equal((100 + 3 * value + 20, 0d), (Gold.Value, Slots.OfflineEarned));
            Slots.OfflineEarned = 10;
            Slots.GetOfflineEarning(Payer, OfflineEarningGettingType.Usual);
            Assert.Equal(100 + 3 * value + 30, Gold.Value, 2);
        }

        [Fact]
        public void DragSwapAndMerge()
        {
            Board();
            Slot(0).SetUnit("units.ship001", UnitAction.FastBought);
            Slot(1).SetUnit("units.ship001", UnitAction.FastBought);
            Slot(2).SetUnit("units.ship003", UnitAction.FastBought);
            Play.Do($"drag {View(0)} {View(1)}");
            Play.Do("wait 1");
            Assert.Equal(new[] { null, "units.ship002", "units.ship003", null }, Units());
            Assert.Equal((11d, 1L), (Gems.Value, Unit(2).OwnNumber));
            Play.Do($"drag {View(1)} {View(2)}");
            Assert.Equal(new[] { null, "units.ship003", "units.ship002", null }, Units());
            Slot(0).SetUnit("units.ship010", UnitAction.Moved);
            Slot(3).SetUnit("units.ship010", UnitAction.Moved);
            Play.Do($"drag {View(0)} {View(3)}");
            Play.Do("wait 1");
            Assert.Equal(new[] { "units.ship010", "units.ship003", "units.ship002", "units.ship010" }, Units());
        }

        [Fact]
        public void BoardSlot()
        {
            Board(false);
            Slot(0).SetUnit("units.ship001", UnitAction.FastBought);
            string empty = $"{B}Slots/Row[1]/Slot[2]";
            Play.Do($"drag {View(0)} {empty}");
            Assert.Equal("units.ship001", Slot(0).UnitId);
            Tutorial.IsCompleted = true;
            Play.Do($"drag {View(0)} {empty}");
            Assert.Equal(new[] { null, null, "units.ship001", null }, Units());
            Slots.IncrementSlots(1);
            Play.Do($"click {B}Slots/Row[2]/Slot[+]/Add");
            Assert.Equal(Page.VIP, StaticType.UI.Instance<IUI>().CurrentPage);
        }

        private static UnityEngine.Transform Way(int i) => UnityEngine.Host.Find(B + "Track/Ways").transform.GetChild(i);

        [Fact]
        public void SendToTrackAndReturn()
        {
            Board();
            Slot(0).SetUnit("units.ship001", UnitAction.FastBought);
            Play.Do($"drag {View(0)} {B}Track");
            Assert.Equal(UnitState.Busy, Slot(0).State);
            Assert.Equal((0.3f, true), (Find<UnityEngine.CanvasGroup>(View(0)).alpha, Active(View(0) + "/Return")));
            Play.Do($"click {View(0)}/Return");
            Assert.Equal((UnitState.Normal, false), (Slot(0).State, Active(View(0) + "/Return")));
        }

        [Fact]
        public void TrackRowsAndRunners()
        {
            Board();
            Assert.Equal((true, false), (Way(0).Find("Back").gameObject.activeSelf, Way(1).Find("Back").gameObject.activeSelf));
            Slot(0).SetUnit("units.ship001", UnitAction.FastBought);
            Slot(0).SetState(UnitState.Busy);
            Assert.Equal((0, 1), (Way(0).Find("Way").childCount - 2, Way(1).Find("Way").childCount - 2));
            Assert.Equal((0.5f, 1f), (Way(0).GetComponent<UnityEngine.CanvasGroup>().alpha, Way(1).GetComponent<UnityEngine.CanvasGroup>().alpha));
            Slots.IncrementSpawns(1);
            Assert.Equal(3, UnityEngine.Host.Find(B + "Track/Ways").transform.childCount);
            Slot(0).SetState(UnitState.Normal);
            Play.Do("wait 0.1");
            Assert.Equal(2, Way(1).Find("Way").childCount);
        }

        [Fact]
        public void DropOnATrack()
        {
            Board();
            for (int i = 0; i < 3; i++) Slot(i).SetUnit("units.ship001", UnitAction.FastBought);
            Play.Do($"drag {View(0)} {B}Track/Ways/ItemWay(Clone)");
            Play.Do($"drag {View(1)} {B}Spawns/Items/ItemSpawn(Clone)");
            Assert.Equal((UnitState.Busy, UnitState.Busy), (Slot(0).State, Slot(1).State));
            Play.Do($"drag {View(2)} {B}Track");
            Play.Do($"drag {View(2)} {B}Spawns/Items/ItemSpawn(Clone)");
            Play.Do($"drag {View(2)} {B}Track/Ways/ItemWay(Clone)");
            var runner = UnityEngine.Host.Find(B + "Track/Ways").GetComponentInChildren<CyreLor.UI.ItemUnitSpawnMergeGames>();
            runner.OnDropObject(Find<CyreLor.UI.ItemUnitMergeGames>(View(2)));
            Assert.Equal(UnitState.Normal, Slot(2).State);
        }

        [Fact]
        public void RunningUnit()
        {
            Board();
            Slot(0).SetUnit("units.ship001", UnitAction.FastBought);
            Play.Do($"drag {View(0)} {B}Track");
            Play.Do($"click {View(0)}/Return");
            Play.Do($"drag {View(0)} {B}Track");
            Play.Do("wait 1");
            var runner = UnityEngine.Host.Find(B + "Track/Ways").GetComponentInChildren<CyreLor.UI.ItemUnitSpawnMergeGames>();
            Assert.Equal(-1f, runner.transform.Find("Icon").localScale.x);
            Slot(0).LastEarnedTS -= 100;
            Play.Do("wait 4.5");
            Assert.InRange(Gold.Value, 100 + 400 / 1.1, 110 + 400 / 1.1);
            Assert.Equal(1f, runner.transform.Find("Icon").localScale.x);
        }

        [Fact]
        public void TapBoost()
        {
            Board();
            Slot(0).SetUnit("units.ship001", UnitAction.FastBought);
            Slot(0).SetState(UnitState.Busy);
            Play.Do("wait 2");
            string path = B + "Track/Ways/ItemWay(Clone)/Way/ItemUnitMergeGames [units.ship001_0]";
            var runner = UnityEngine.Host.Find(path).GetComponent<CyreLor.UI.ItemUnitSpawnMergeGames>();
            Play.Do("click " + path);
            Play.Do("wait 0.6");
            float k = UnityEngine.Prefabs.Get<float>(runner, "k");
            Assert.True(k > 3.9f, "k " + k);
            Play.Do("click " + path);
            Assert.True(UnityEngine.Prefabs.Get<float>(runner, "k") < k);
            // Past the cooldown, a call with no pointer held is refused and the decay goes on.
            Play.Do("wait 1");
            runner.OnAccelerate();
            Play.Do("wait 5");
            Assert.Equal(1f, UnityEngine.Prefabs.Get<float>(runner, "k"));
        }

        [Fact]
        public void SpawnCounter()
        {
            Board();
            Assert.Equal("0/2", Text(B + "Spawns/Info"));
            for (int i = 0; i < 2; i++)
            {
                Slot(i).SetUnit("units.ship001", UnitAction.FastBought);
                Slot(i).SetState(UnitState.Busy);
            }
            Assert.Equal(("2/2", 64f / 255), (Text(B + "Spawns/Info"), Find<TMPro.TMP_Text>(B + "Spawns/Info").color.g));
            Slots.IncrementSpawns(1);
            var lit = UnityEngine.Host.Find(B + "Spawns/Items").GetComponentsInChildren<UnityEngine.UI.Toggle>().Select(t => t.isOn);
            Assert.Equal(new[] { true, true, false }, lit);
            Assert.Equal("2/3", Text(B + "Spawns/Info"));
        }

        [Fact]
        public void BoxArrivalAndOpening()
        {
            Board();
            Slot(0).SetUnit("units.ship001", UnitAction.GeneratedGold);
            Slot(1).SetUnit("units.ship001", UnitAction.Bought);
            Assert.Equal(("case_gold", false), (Find<UnityEngine.UI.Image>(View(0) + "/Case").sprite.name, Active(View(0) + "/Icon0")));
            Play.Do($"click {View(1)}");
            Assert.Equal(UnitState.Hidden, Slot(1).State);
            Play.Do("wait 1.1");
            Play.Do($"click {View(1)}");
            Assert.Equal((UnitState.Hidden, UnitState.Normal, true), (Slot(0).State, Slot(1).State, Active(View(1) + "/Icon0")));
            Play.Do("wait 4.5");
            Assert.Equal(UnitState.Normal, Slot(0).State);
        }

        [Fact]
        public void FirstUnlockOfALevel()
        {
            Board();
            for (int i = 0; i < 4; i++) Slot(i).SetUnit("units.ship001", UnitAction.FastBought);
            Play.Do($"drag {View(0)} {View(1)}");
            Play.Do("wait 0.5");
            Assert.Equal(Page.NewResearch, StaticType.UI.Instance<IUI>().CurrentPage);
            StaticType.UI.Reaction(Message.RequestPage, Page.Base);
            Play.Do($"drag {View(2)} {View(3)}");
            Play.Do("wait 0.5");
            Assert.Equal((Page.Base, 2L), (StaticType.UI.Instance<IUI>().CurrentPage, Unit(2).OwnNumber));
            Slot(0).SetUnit("units.ship009", UnitAction.Moved);
            Slot(1).SetUnit("units.ship009", UnitAction.Moved);
            Play.Do("wait 0.1");
            Play.Do($"drag {View(0)} {View(1)}");
            Play.Do("wait 0.5");
            // The research window's closing sends the next queued page.
            StaticType.EventsQueue.Instance<IEventsQueue>().SendFromQueue();
            Play.Do("wait 0.1");
            Assert.Equal(Page.VIP, StaticType.UI.Instance<IUI>().CurrentPage);
        }

        [Fact]
        public void RemoveAUnit()
        {
            Board();
            Slot(0).SetUnit("units.ship001", UnitAction.FastBought);
            var area = UnityEngine.Host.Find(B + "Remove/Area").transform;
            Assert.Equal(0f, area.localScale.x);
            Find<CyreLor.UI.ItemUnitMergeGames>(View(0)).OnStartDrag();
            Play.Do("wait 0.6");
            Assert.Equal(1f, area.localScale.x);
            Play.Do($"drag {View(0)} {B}Remove");
            Play.Do("wait 0.5");
            Assert.Equal((null, 0f, 1f), (Slot(0).UnitId, area.localScale.x, area.localScale.z));
        }

        // The button's press tween runs first; the buy is its end callback.
        private static void Buy()
        {
            Play.Do($"click {B}FastBuy");
            Play.Do("wait 0.1");
        }

        [Fact]
        public void FastBuy()
        {
            Board();
            Buy();
            Assert.Equal(("units.ship001", UnitState.Normal, 0d), (Slot(0).UnitId, Slot(0).State, Gold.Value));
            Assert.Equal(("107", false), (Text(B + "FastBuy/Price"), Find<UnityEngine.UI.Button>(B + "FastBuy").interactable));
            Gold.Set(1000);
            for (int i = 1; i < 4; i++) Buy();
            Assert.DoesNotContain(null, Units());
            Buy();
            Assert.True(Active(B + "FastBuy/NoSlots"));
            Play.Do("wait 2");
            Assert.False(Active(B + "FastBuy/NoSlots"));
        }

        [Fact]
        public void DragIcon()
        {
            Board();
            Slot(0).SetUnit("units.ship002", UnitAction.FastBought);
            var unit = Find<CyreLor.UI.ItemUnitMergeGames>(View(0));
            unit.OnStartDrag();
            Assert.Equal((true, "unit_2_slot"), (Active(B + "Drag/Icon"), Find<UnityEngine.UI.Image>(B + "Drag/Icon").sprite.name));
            unit.OnEndDrag();
            Assert.False(Active(B + "Drag/Icon"));
        }

        [Fact]
        public void GoldAndIncomeHUD()
        {
            Board();
            Gold.Set(2500000);
            Play.Do("wait 0.2");
            Slot(0).SetUnit("units.ship003", UnitAction.FastBought);
            Play.Do("wait 0.1");
            Slot(0).SetState(UnitState.Busy);
            Assert.Equal(("2,500k", "19/label_sec", true), (Text(B + "Gold/Value"), Text(B + "Gold/Delta"), Active(B + "Gold/VIP")));
        }

        private class Listener : ISubscriber
        {
            public readonly List<object> DragEvents = new List<object>();
            public string Description => "listener";
            public void Reaction(Message message, params object[] parameters)
            {
                if (message == Message.DragEvent) DragEvents.Add(parameters.Get<IDraggableObject>(0));
            }
        }

        [Fact]
        public void DragAndDrop()
        {
            Board();
            var listener = new Listener();
            StaticType.UI.AddSubscriber(listener);
            Slot(0).SetUnit("units.ship001", UnitAction.FastBought);
            Slot(1).SetUnit("units.ship001", UnitAction.FastBought);
            Slot(2).SetUnit("units.ship002", UnitAction.FastBought);
            var dragged = Find<CyreLor.UI.ItemUnitMergeGames>(View(0));
            var controller = StaticType.DragAndDropController.Instance<IDragAndDropController>();
            dragged.OnStartDrag();
            Assert.Equal((true, false), (Active(View(1) + "/MergeEffect(Clone)"), Active(View(2) + "/MergeEffect(Clone)")));
            controller.DropObject(null);
            Assert.Equal((false, 1f), (Active(View(1) + "/MergeEffect(Clone)"), Find<UnityEngine.CanvasGroup>(View(0)).alpha));
            dragged.OnStartDrag();
            controller.EndDragObject(Find<CyreLor.UI.ItemUnitMergeGames>(View(2)));
            controller.EndDragObject(dragged);
            Assert.Equal(new object[] { dragged, null, dragged, null }, listener.DragEvents);
        }

        [Fact]
        public void SlotGrid()
        {
            Board();
            Slots.IncrementSlots(3);
            Play.Do("wait 0.1");
            var rows = UnityEngine.Host.Find(B + "Slots").transform;
            Assert.Equal(new[] { 3, 3, 2 }, Enumerable.Range(0, rows.childCount).Select(i => rows.GetChild(i).childCount));
            Assert.Equal("Slot[+]", rows.GetChild(2).GetChild(1).name);
            var cell = rows.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.LayoutElement>();
            Assert.Equal((260f, 260f), (cell.preferredWidth, cell.preferredHeight));
            Slots.IncrementSlots(-3);
            Play.Do("wait 0.1");
            cell = UnityEngine.Host.Find(B + "Slots/Row[0]/Slot[0]").GetComponent<UnityEngine.UI.LayoutElement>();
            Assert.Equal((260f, 260f, 3), (cell.preferredWidth, cell.preferredHeight, rows.childCount));
        }

        [Fact]
        public void OfflineEarningsWindow()
        {
            Board();
            Slot(0).SetUnit("units.ship003", UnitAction.FastBought);
            Slot(0).SetState(UnitState.Busy);
            Play.Do("wait 11");
            // The game was closed for 100 s since the unit last earned on its track.
            Slot(0).LastEarnedTS -= 100;
            Slots.Send();
            Slots.Save();
            Play.Restart("mergegames");
            Play.Do("wait 1");
            const string window = "UIMain/WindowOfflineEarning(Clone)";
            Assert.Equal((true, true), (Active(window), Active(window + "/Extra")));
            Assert.StartsWith("+1,", Text(window + "/Amount"));
            Gems.Set(0);
            Play.Do($"click {window}/Gems");
            Play.Do("wait 0.1");
            Assert.Equal((Page.GemShop, false), (StaticType.UI.Instance<IUI>().CurrentPage, Active(window)));
            Assert.InRange(Gold.Value, 100, 110);
            StaticType.UI.Reaction(Message.RequestPage, Page.OfflineEarning);
            double offline = Slots.OfflineEarned;
            Play.Do($"click {window}/Close");
            Assert.False(Active(window));
            Assert.InRange(Gold.Value, 100 + offline, 110 + offline);
        }

        [Fact]
        public void MergeGamesProfile()
        {
            Board();
            Slot(1).SetUnit("units.ship002", UnitAction.FastBought);
            Slots.IncrementSpawns(1);
            Play.Do("wait 11");
            Play.Restart("mergegames");
            Play.Do("wait 1");
            Assert.Equal(("units.ship002", 3L, 1L), (Slot(1).UnitId, Slots.Spawns, Unit(2).OwnNumber));
            var keys = ((ProfileMergeGames)StaticType.ProfileCommon.Instance()).Serialize().Keys;
            Assert.Subset(new HashSet<string>(keys), new HashSet<string> { "slots", "units", "permanentBonuses", "timeBonuses", "randomBonuses", "actions", "timeWarps", "roulettes", "quests", "tops", "tutorials", "features", "resources" });
        }

        [Fact]
        public void MergeGamesTables()
        {
            Board();
            var references = StaticType.ReferencesContainer.Instance<IReferencesContainer>();
            Assert.Equal(10, references.GetRefs<ReferenceUnits>(ReferenceType.Units).Items.Count);
            Assert.Equal((15L, 10L), (references.GetRefs<ReferenceSlots>(ReferenceType.Slots).MaxSlots, references.GetRefs<ReferenceSlots>(ReferenceType.Slots).MaxSpawns));
            Assert.NotNull(references.GetRefs<ReferenceSettingsUnitLevels>(ReferenceType.LevelSettings));
            Assert.Null(references.GetRefs<ReferenceUnits>(ReferenceType.Slots));
        }
    }
}
