using System.Collections.Generic;
using System.Linq;
using CyreLor;
using Xunit;

namespace Tests
{
    public class MergeBoardTests
    {
        private static DataSlots Slots => ReferenceType.Slots.GetDatas<DataSlots>();
        private static DataUnit Unit(int level) => ReferenceType.Units.GetData<DataUnit>("units.ship00" + level);
        private static ReferenceUnit Ref(int level) => ReferenceType.Units.GetRef<ReferenceUnit>("units.ship00" + level);
        private static DataSlot Slot(int i) => (DataSlot)Slots.Items[i];
        private static DataTutorial Tutorial => ReferenceType.Tutorials.GetData<DataTutorial>("tutorials.main");
        private static IPayer Payer => (IPayer)StaticType.ProfileCommon.Instance();

        // The board once the profile has loaded.
        private static void Board(bool tutorialDone = true)
        {
            Play.Start("mergegames");
            Play.Do("wait 1");
            if (tutorialDone) Tutorial.IsCompleted = true;
        }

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
            Assert.Null(Ref(6).NextUnit);
            Dictionary<string, object> next = ReferenceType.Units.GetRefs<ReferenceUnits>().NewItem();
            Assert.Equal(("units.ship007", 7L), (next["id"], next["level"]));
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
            var slot = new ReferenceRewardSlot(new Dictionary<string, object> { ["amount"] = 2.0 });
            var spawn = new ReferenceRewardSpawn(new Dictionary<string, object> { ["amount"] = 3.0 });
            slot.Do(Payer);
            spawn.Do(Payer);
            Assert.Equal((6, 5L), (Slots.Items.Count, Slots.Spawns));
            slot.Return(Payer);
            spawn.Return(Payer);
            Assert.Equal((4, 2L), (Slots.Items.Count, Slots.Spawns));
        }

        [Fact]
        public void BonusTotals()
        {
            Board();
            var summary = StaticType.SummaryInfo.Instance<ISummaryInfo>();
            Assert.Equal(1f, summary.GetSummary(SettingName.Earning).Bonus);
            Assert.Null(summary.GetSummary(SettingName.Damage));
        }

        [Fact]
        public void MergeGamesTables()
        {
            Board();
            var references = StaticType.ReferencesContainer.Instance<IReferencesContainer>();
            Assert.Equal(6, references.GetRefs<ReferenceUnits>(ReferenceType.Units).Items.Count);
            Assert.Equal((15L, 10L), (references.GetRefs<ReferenceSlots>(ReferenceType.Slots).MaxSlots, references.GetRefs<ReferenceSlots>(ReferenceType.Slots).MaxSpawns));
            Assert.NotNull(references.GetRefs<ReferenceSettingsUnitLevels>(ReferenceType.LevelSettings));
            Assert.Null(references.GetRefs<ReferenceUnits>(ReferenceType.Slots));
        }
    }
}
