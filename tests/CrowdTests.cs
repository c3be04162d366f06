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
            ReferenceType.Purchases.GetData<DataPurchase>("zalrarel.citygangs.offers.ironman").Final(StaticType.ProfileCommon.Instance<IProfileCommon>(), "t1");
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
    }
}
