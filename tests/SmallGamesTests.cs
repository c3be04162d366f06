using System.Collections.Generic;
using System.Linq;
using CyreLor;
using CyreLor.BOTS;
using CyreLor.Duel;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SmallGamesTests
    {
        private class Listener : ISubscriber
        {
            private readonly System.Action<Message, object[]> heard;
            public Listener(System.Action<Message, object[]> heard) => this.heard = heard;
            public string Description => "listener";
            public void Reaction(Message message, params object[] parameters) => heard(message, parameters);
        }

        private static GameObject Cube(string path) => Host.Find(path);

        private static float Alpha(GameObject cube) => cube.GetComponentInChildren<Renderer>(true).material.color.a;

        [Fact]
        public void CraftCubePalette()
        {
            Play.Start("craft");
            Host.Wait(1);
            Assert.Equal("\"cubes.grass\"", Play.Do("show UIMain/WindowCubes(Clone)/Cubes/ItemCube(Clone)/Title").Split(' ')[1]);
            DataCubes cubes = ExtensionsBase.GetDatas<DataCubes>(ReferenceType.Cubes);
            Assert.Equal("cubes.stone", cubes.Current.Id);
            Play.Do("click UIMain/WindowCubes(Clone)/Cubes/ItemCube(Clone)/Toggle");
            Assert.Equal("cubes.grass", cubes.Current.Id);
            Assert.False(((DataCube)cubes.Items[1]).Used);
            Host.Wait(11);
            Play.Restart("craft");
            Host.Wait(1);
            Assert.Equal("cubes.grass", ExtensionsBase.GetDatas<DataCubes>(ReferenceType.Cubes).Current.Id);
        }

        [Fact]
        public void CraftPlaceAndRemoveCubes()
        {
            Play.Start("craft");
            Host.Wait(1);
            Play.Do("click Field/Grid");
            GameObject stone = Cube("Cubes/Stone");
            Assert.Equal(Vector3.zero, stone.transform.position);
            Play.Do("click Cubes/Stone");
            Assert.False(stone.activeSelf);
            Play.Do("click Field/Grid");
            Assert.True(stone.activeSelf);
            GameObject grid = Host.Find("Field/Grid");
            StaticType.UI.Reaction(Message.Hit, new Vector3(-0.3f, 0.5f, 2.7f), grid);
            GameObject second = Object.FindObjectsOfType<BoxCollider>().First(c => c.CompareTag("Cube") && c.gameObject != stone).gameObject;
            Assert.Equal(new Vector3(-1, 0, 2), second.transform.position);
            StaticType.UI.Reaction(Message.Hit, new Vector3(-0.9f, 0.2f, 2.1f), grid);
            Assert.False(second.activeSelf);
            StaticType.UI.Reaction(Message.Hit, new Vector3(3, 1, 3), grid);
            Assert.False(second.activeSelf);
        }

        [Fact]
        public void CraftStages()
        {
            Play.Start("craft");
            Host.Wait(1);
            Play.Do("click Field/Grid");
            GameObject stone = Cube("Cubes/Stone");
            Play.Do("hold RightArrow");
            Play.Do("wait 0.5");
            Play.Do("release RightArrow");
            Assert.Equal(1, Host.Find("Field").transform.position.y);
            Assert.Equal(0.5f, Alpha(stone));
            Play.Do("click Field/Grid");
            GameObject upper = Object.FindObjectsOfType<BoxCollider>().First(c => c.CompareTag("Cube") && c.gameObject != stone).gameObject;
            Assert.Equal(Vector3.up, upper.transform.position);
            Play.Do("key Use");
            Play.Do("wait 0.1");
            Assert.Equal(1f, Alpha(stone));
            Play.Do("key Tab");
            Play.Do("wait 0.1");
            Assert.False(Host.Find("Field/Grid").activeSelf);
        }

        [Fact]
        public void CraftLoadingAndTables()
        {
            Play.Start("craft");
            Assert.NotNull(Host.Find("UIMain/WindowLoadingScreen(Clone)"));
            Host.Wait(1);
            Assert.Equal(Page.Base, StaticType.UI.Instance<IUI>().CurrentPage);
            Assert.Null(Host.Find("UIMain/WindowLoadingScreen(Clone)"));
            Assert.Equal(2, ExtensionsBase.GetRefs<ReferenceCubes>(ReferenceType.Cubes).Items.Count);
            Assert.Equal(2, ExtensionsBase.GetDatas<DataCubes>(ReferenceType.Cubes).Items.Count);
        }

        [Fact]
        public void SniperDuelWeaponChoice()
        {
            Play.Start("sniperduel");
            Host.Wait(1);
            SignIn("Sniper");
            Play.Do("click UIMain/WindowMain(Clone)/Weapons");
            DataWeapons weapons = ExtensionsBase.GetDatas<DataWeapons>(ReferenceType.Weapons);
            Assert.Equal("weapons.sniper", weapons.Current.Id);
            Assert.Contains("Toggle(off)", Play.Do("show UIMain/WindowWeapons(Clone)/Weapons/ItemWeaponShop(Clone)"));
            Play.Do("click UIMain/WindowWeapons(Clone)/Weapons/ItemWeaponShop(Clone)/Toggle");
            Assert.Equal("weapons.rifle", weapons.Current.Id);
            Assert.All(weapons.Items, w => Assert.True(((DataWeapon)w).Bought));
            ReferenceWeapon rifle = (ReferenceWeapon)weapons.Current;
            Assert.Equal(20, rifle.Settings[SettingName.Damage].current);
            Assert.Equal(500, rifle.Price.GetAmount(null));
            Assert.Equal(WeaponSlot.Primary, rifle.Slot);
            Play.Do("key Escape");
            Play.Do("click UIMain/WindowMain(Clone)/Weapons");
            Assert.Equal(2, Host.Find("UIMain/WindowWeapons(Clone)/Weapons").transform.childCount);
            Assert.Contains("Toggle(on)", Play.Do("show UIMain/WindowWeapons(Clone)/Weapons/ItemWeaponShop(Clone)"));
            // A weapon made from another's dictionary keeps its damage, price and slot.
            ReferenceWeapons references = ExtensionsBase.GetRefs<ReferenceWeapons>(ReferenceType.Weapons);
            Dictionary<string, object> copy = rifle.Serialize();
            copy["id"] = "weapons.copy";
            references.Update(copy);
            ReferenceWeapon made = (ReferenceWeapon)references.Items.Last();
            Assert.Equal(("weapons.copy", 20f, 500.0, WeaponSlot.Primary), (made.Id, made.Settings[SettingName.Damage].current, made.Price.GetAmount(null), made.Slot));
        }

        [Fact]
        public void SniperDuelLoadingAndTables()
        {
            Play.Start("sniperduel");
            var pages = new List<Page>();
            StaticType.UI.AddSubscriber(new Listener((m, p) => { if (m == Message.SetPage) pages.Add(p.Get<Page>(0)); }));
            Host.Wait(1);
            Assert.Equal(new[] { Page.Base, Page.Login }, pages);
            Assert.Equal(2, ExtensionsBase.GetDatas<DataWeapons>(ReferenceType.Weapons).Items.Count);
            Assert.Equal(new[] { true, false }, ExtensionsBase.GetRefs<ReferenceScenes>(ReferenceType.Scenes).Items.Select(scene => ((IMapEntity)scene).IsBattle));
            Assert.Equal("ranks.002", ExtensionsBase.GetRefs<ReferenceRanks>(ReferenceType.Ranks).Items[1].Id);
            SignIn("Sniper");
            Assert.Equal(Page.Base, StaticType.UI.Instance<IUI>().CurrentPage);
        }

        private static void SignIn(string game)
        {
            Play.Do("click UIMain/WindowLogin(Clone)/Login");
            Play.Do("type " + game);
            Play.Do("click UIMain/WindowLogin(Clone)/Password");
            Play.Do("type secret");
            Play.Do("click UIMain/WindowLogin(Clone)/SignIn");
        }

        [Fact]
        public void PanzersHangar()
        {
            Play.Start("panzers");
            Host.Wait(1);
            Assert.Equal("Boat", Host.Find("Battle/Hangar").transform.GetChild(0).name);
            SignIn("Captain");
            Play.Do("click UIMain/WindowHangar(Clone)/Next");
            Assert.NotNull(Host.Find("Battle/Hangar/Cutter"));
            Assert.Equal(1, SaveKey.Unit.Get(0));
            Play.Do("click UIMain/WindowHangar(Clone)/Next");
            Assert.NotNull(Host.Find("Battle/Hangar/Boat"));
            Assert.Equal(1, Host.Find("Battle/Hangar").transform.childCount);
            Play.Do("click UIMain/WindowHangar(Clone)/Next");
            Play.Restart("panzers");
            Host.Wait(1);
            Assert.NotNull(Host.Find("Battle/Hangar/Cutter"));
        }

        private static GameObject PanzersBattle()
        {
            Play.Start("panzers");
            Host.Wait(1);
            SignIn("Captain");
            Play.Do("click UIMain/WindowHangar(Clone)/ToBattle");
            Play.Do("wait 1");
            return Host.Find("Boat");
        }

        [Fact]
        public void PanzersBattleEntry()
        {
            GameObject ship = PanzersBattle();
            Assert.Equal(new Vector3(0, 0, -20), ship.transform.position);
            Assert.Equal(("Player", Page.Battle), (LayerMask.LayerToName(ship.layer), StaticType.UI.Instance<IUI>().CurrentPage));
            Assert.Same(ship.transform, StaticType.GameManager.Instance<IGameManager>().Current.Transform);
            Assert.Equal(75, ship.GetComponent<Rigidbody>().mass);
            Assert.Equal(1.9f, ship.GetComponent<SphereCollider>().radius);
            Assert.Equal((0.25f, true), (ship.transform.Find("Head").GetComponent<SphereCollider>().radius, ship.transform.Find("Head").GetComponent<SphereCollider>().isTrigger));
            ISettingsContainer settings = ship.GetComponent<ShipController>().SettingsContainer;
            Assert.Equal((10f, 3000f, 1f, 100f), (settings.GetSetting(SettingName.Speed).current, settings.GetSetting(SettingName.Accelerate).current,
                settings.GetSetting(SettingName.Turn).current, settings.GetSetting(SettingName.HP).current));
            Assert.NotNull(ship.GetComponent<HitPointsSystem>());
            Assert.True(StaticType.MainCamera.Exists());
            // The bay's one spawn gives one enemy, with its AI and a patrol route.
            ShipController enemy = Object.FindObjectsOfType<ShipController>().Single(unit => !unit.IsMine);
            Assert.Equal(("Unit_Enemy", new Vector3(0, 0, 30)), (LayerMask.LayerToName(enemy.gameObject.layer), enemy.transform.position));
            Assert.True(Prefabs.Get<Dictionary<AIStatus, AIBehaviour>>(enemy.AI, "aiBehaviour").ContainsKey(AIStatus.Calmness));
        }

        [Fact]
        public void PanzersShipMovement()
        {
            GameObject ship = PanzersBattle();
            Play.Do("axis Vertical 1");
            Play.Do("wait 1");
            Assert.Equal(0, ship.transform.eulerAngles.y, 2);
            Assert.InRange(ship.GetComponent<Rigidbody>().velocity.z, 10, 11);
            Assert.InRange(ship.transform.position.z, -12, -9);
            Play.Do("axis Horizontal 1");
            Play.Do("wait 1");
            Assert.InRange(ship.transform.eulerAngles.y, 5, 45);
            Play.Do("axis Vertical 0");
            Play.Do("axis Horizontal 0");
            Vector3 drift = ship.GetComponent<Rigidbody>().velocity;
            Play.Do("wait 1");
            Assert.Equal(drift, ship.GetComponent<Rigidbody>().velocity);
        }

        [Fact]
        public void PanzersLoadingAndTables()
        {
            Play.Start("panzers");
            var pages = new List<Page>();
            StaticType.UI.AddSubscriber(new Listener((m, p) => { if (m == Message.SetPage) pages.Add(p.Get<Page>(0)); }));
            Host.Wait(1);
            Assert.Equal(new[] { Page.Base, Page.Login }, pages);
            Assert.Equal("scenes.bay", ExtensionsBase.GetRefs<ReferenceScenes>(ReferenceType.Scenes).Items[0].Id);
            Assert.Equal("ranks.002", ExtensionsBase.GetRefs<ReferenceRanks>(ReferenceType.Ranks).Items[1].Id);
            Assert.Equal(5, StaticType.ProfileCommon.Instance<ProfilePanzers>().Serialize().Count);
        }

        [Fact]
        public void SniperDuelBots()
        {
            Play.Start("sniperduel");
            Host.Wait(1);
            SignIn("Sniper");
            Play.Do("click UIMain/WindowMain(Clone)/ToBattle");
            Play.Do("wait 1");
            // The map's target post also gets a model from the bundle; the room's bots are the AISniperDuel ones.
            AISniperDuel[] bots = Object.FindObjectsOfType<NetObjectsDisabler>().Select(u => u.GetComponent<IUnitController>().AI).OfType<AISniperDuel>().ToArray();
            Assert.Equal(5, bots.Length);
            Assert.Equal(6, StaticType.Connector.Instance<IConnector>().PlayersCount);
            foreach (AISniperDuel ai in bots)
            {
                Assert.True(ai.Main);
                Assert.True(Prefabs.Get<Dictionary<AIStatus, AIBehaviour>>(ai, "aiBehaviour").ContainsKey(AIStatus.Calmness));
            }
        }

        [Fact]
        public void LocalAndRemoteObjects()
        {
            Play.Start("sniperduel");
            Host.Wait(1);
            SignIn("Sniper");
            Play.Do("click UIMain/WindowMain(Clone)/ToBattle");
            Play.Do("wait 1");
            GameObject bot = Object.FindObjectsOfType<NetObjectsDisabler>().First(u => u.GetComponent<IUnitController>().AI is AISniperDuel).gameObject;
            Assert.Equal(("Duelist[AI]", "RemotePlayer"), (bot.name, LayerMask.LayerToName(bot.layer)));
            Assert.Equal((false, true), (bot.transform.Find("Scope").gameObject.activeSelf, bot.transform.Find("Nameplate").gameObject.activeSelf));
            GameObject player = StaticType.GameManager.Instance<IGameManager>().Current.Transform.gameObject;
            string name = player.name;
            player.AddComponent<NetObjectsDisabler>().Init();
            Assert.Equal((name + "[MINE]", "LocalPlayer"), (player.name, LayerMask.LayerToName(player.layer)));
        }

        [Fact]
        public void DuelCurtain()
        {
            Play.Start("sniperduel");
            Curtain curtain = Host.Find("Curtain").GetComponent<Curtain>();
            // The room master's calls: a timer tick of phase 3 under the 3 s pre-delay, then the wait for a new start.
            curtain.Reaction(Message.Timer, 4f, 3);
            curtain.Reaction(Message.Timer, 2f, 2);
            Host.Wait(1.5f);
            Assert.Equal(10, curtain.transform.position.y);
            curtain.Reaction(Message.Timer, 2f, 3);
            // The next second's tick finds it falling already and drops it no further.
            Host.Wait(1);
            curtain.Reaction(Message.Timer, 1f, 3);
            Host.Wait(4);
            Assert.InRange(curtain.transform.position.y, -0.2f, 0.01f);
            curtain.Reaction(Message.GamePhase, (int)GamePhase.WaitingForStart);
            Assert.Equal(10, curtain.transform.position.y);
            Animator animator = curtain.gameObject.AddComponent<Animator>();
            Prefabs.Set(curtain, "animator", animator);
            curtain.Reaction(Message.GamePhase, (int)GamePhase.Game);
            Assert.Equal(1, animator.GetInteger("State"));
        }

        [Fact]
        public void Cards()
        {
            // No game's scene holds the cards: their container alone, with its tables as a scene would hold them.
            Host.Reset();
            Prefabs.Fill(new GameObject("Cards").AddComponent<ReferencesContainerCards>(), Resources.Load<TextAsset>("Data/Cards/ReferencesContainerCards").text);
            List<ReferenceCard> cards = ReferenceType.Cards.GetRefs<ReferenceCards>().Items.Convert<ReferenceCard>();
            Assert.Equal(new[] { 0, 3 }, cards.ConvertAll(c => c.Suit));
            Assert.Equal(13, cards[1].CardValue);
            Assert.True(new DataCard("0", cards[0]).Color);
            Assert.False(new DataCard("1", cards[1]).Color);
            Assert.True(new DataCard(new Dictionary<string, object> { ["id"] = "0", ["referenceId"] = "cards.hearts.ace", ["type"] = 8L, ["isOpen"] = true }).isOpen);
            var slots = ReferenceType.CardSlots.GetRefs<ReferenceCardsSlots>().Items.Convert<ReferenceCardSlot>();
            Assert.True(slots[0].IsHouse);
            Assert.Equal(1, slots[1].SlotId);
            // Read back from the profile's JSON text, whole numbers come as long.
            var card = new ReferenceCard(JsonHelper.FromJSON(JsonHelper.ToJSON(cards[1].Serialize())));
            var slot = new ReferenceCardSlot(JsonHelper.FromJSON(JsonHelper.ToJSON(slots[1].Serialize())));
            Assert.Equal((3, 13, "slots.column", 1), (card.Suit, card.CardValue, slot.Id, slot.SlotId));
        }
    }
}
