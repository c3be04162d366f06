using System.Collections.Generic;
using CyreLor;
using Xunit;

namespace Tests
{
    public class HeroTests
    {
        private static DataUnitsHero Units => ReferenceType.Units.GetDatas<DataUnitsHero>();
        private static DataUnitHero Unit(string id) => ReferenceType.Units.GetData<DataUnitHero>(id);
        private static DataLong Long(string id) => ReferenceType.Longs.GetData<DataLong>(id);
        private static DataResource Gold => ReferenceType.Resources.GetData<DataResource>("resources.gold");

        private static void Start()
        {
            Play.Start("hero");
            Play.Do("wait 1");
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
            Assert.Null(ReferenceType.Towers.GetRefs<ReferenceUnitsHero>());
            var tower = ReferenceType.Towers.GetRef<ReferenceTowerHero>("towers.main");
            Assert.Equal(250, tower.Grades.Items.Count == 3 ? ((ReferenceTowerGradeHero)tower.Grades.Items[0]).Price.GetAmount(null) : 0);
            Assert.Equal(4, Units.Items.Count);
            Assert.NotNull(ReferenceType.Roulettes.GetData<DataRoulette>("roulettes.main"));
            Assert.NotNull(ReferenceType.Seasons.GetData<DataSeason>("seasons.summer"));
            Assert.NotNull(ReferenceType.CounterRewards.GetData<DataRewardCounter>("rewards.daily"));
            ReferenceType.Towers.GetData<DataTowerHero>("towers.main").Level = 2;
            Unit("units.knight").SetCurrent(true);
            Play.Do("wait 10");
            Play.Restart("hero");
            Play.Do("wait 1");
            Assert.Equal(2, ReferenceType.Towers.GetData<DataTowerHero>("towers.main").Level);
            Assert.True(Unit("units.knight").Current);
        }

        [Fact]
        public void HeroSkinData()
        {
            Start();
            Assert.Same(Unit("units.hero"), Units.Current);
            Assert.True(Unit("units.hero").Bought);
            Assert.False(Unit("units.knight").Bought);
            ReferenceType.Purchases.GetData<DataPurchase>("hero.skin.knight").Count = 1;
            Assert.True(Unit("units.knight").Bought);
            Units.Current = Unit("units.ninja");
            Assert.Equal(new[] { "units.ninja" }, Units.Items.FindAll(u => ((DataUnitHero)u).Current).ConvertAll(u => u.ReferenceId));
            var inScene = new List<DataUnitHero> { Unit("units.hero"), Unit("units.knight"), Unit("units.ninja") };
            Assert.Same(Unit("units.ironman"), Units.GetRandom(inScene));
        }

        [Fact]
        public void CyclingRewardCounter()
        {
            Start();
            var counter = ReferenceType.CounterRewards.GetData<DataRewardCounter>("rewards.daily");
            var amounts = new List<double>();
            for (int i = 0; i < 3; i++)
            {
                amounts.Add(counter.Get().GetAmount(null));
                amounts.Add(Long("longs.daily.counter").Value);
            }
            Assert.Equal(new double[] { 200, 1, 300, 2, 100, 0 }, amounts);
        }
    }
}
