using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CyreLor;
using CyreLor.Purchasing;
using CyreLor.BOTS;
using CyreLor.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class CrowdTests
    {
        /// <summary>The analytics service, keeping the events it is sent.</summary>
        private class Analytics : AmplitudeAPI
        {
            public readonly List<string> Sent = new List<string>();
            public override StaticType StaticType => StaticType.Analitycs;
            public override void SendEvent(string eventName, Dictionary<string, object> data) => Sent.Add(eventName + " " + string.Join(",", data.Values));
            public static Analytics Record() => new GameObject("Analytics").AddComponent<Analytics>();
        }

        private static GameManagerCrowd Manager => (GameManagerCrowd)StaticType.GameManager.Instance<IGameManager>();
        private static AIDispatcherSingle Dispatcher => (AIDispatcherSingle)StaticType.AIDispatcher.Instance<IAIDispacther>();
        private static DataLong Long(string id) => ReferenceType.Longs.GetData<DataLong>(id);
        private static DataResource Resource(string id) => ReferenceType.Resources.GetData<DataResource>(id);
        private static DataUnitsCrowd Units => ReferenceType.Units.GetDatas<DataUnitsCrowd>();
        private static DataUnitCrowd Unit(string id) => ReferenceType.Units.GetData<DataUnitCrowd>(id);
        private static List<GameObject> Gang => Prefabs.Get<List<GameObject>>(Manager, "currentGameObjects");
        private static List<PlayerCrowd> Players => Object.FindObjectsOfType<PlayerCrowd>().ToList();
        private static PlayerCrowd Me => Players.First(p => p.Controller.IsMine);
        private static Dictionary<int, int> Teams => Prefabs.Get<Dictionary<int, int>>(Dispatcher, "teams");
        private static List<ColliderInfo> Pool => Prefabs.Get<List<ColliderInfo>>(Dispatcher, "pool");
        private static List<AI> Bots => Prefabs.Get<List<AI>>(Dispatcher, "bots");
        private static List<PlayerCrowd> Others => Players.Where(p => !p.Controller.IsMine).OrderBy(p => p.Team).ToList();
        private static string Show(string path) => Play.Do("show UIMain/" + path);
        private static TMPro.TMP_Text Text(string path) => Host.Find("UIMain/" + path).GetComponent<TMPro.TMP_Text>();
        private static bool Active(string path) => Host.Find("UIMain/" + path).activeInHierarchy;
        private static IPayer Payer => StaticType.ProfileCommon.Instance<IProfileCommon>();

        /// <summary>The crowd game on its main menu, the first skin's notice closed.</summary>
        private static void Lobby(string data = null)
        {
            Fresh();
            Play.Start("crowd", data);
            Play.Do("wait 0.5");
            Play.Agree();
            Play.Do("click UIMain/WindowSkinUnlocked(Clone)/Ok");
        }

        /// <summary>The store listener keeps its store in statics; a new run of the program has none.</summary>
        private static void Fresh()
        {
            foreach (string store in new[] { "storeController", "storeExtensionProvider" })
            {
                typeof(InAppListener).GetField(store, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        /// <summary>The HERO game on its menu, where the windows of CROWD/ that read the hero's data live.</summary>
        private static void Hero()
        {
            Fresh();
            Play.Start("hero");
            Play.Do("wait 1");
            Play.Agree();
            Play.Do("click UIMain/WindowGetADSFreeMergeGame(Clone)/Close");
        }

        private static void Open(Page page, params object[] parameters)
        {
            StaticType.UI.Reaction(Message.RequestPage, new object[] { page }.Concat(parameters).ToArray());
            Play.Do("wait 0.1");
        }

        /// <summary>Play pressed on the main menu and the round under way.</summary>
        private static void Round()
        {
            Lobby();
            Play.Do("click UIMain/WindowMainMenu(Clone)/Play");
            Play.Do("wait 0.1");
        }

        /// <summary>Frames until the nine bot crowds are on the field.</summary>
        private static void WaitBots()
        {
            for (int i = 0; i < 300 && Players.Count < 10; i++)
            {
                Host.Frame();
            }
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
            ReferenceType.Purchases.GetData<DataPurchase>("zalrarel.citygangs.offers.ironman").Final(Payer, "t1");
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
    
        [Fact]
        public void SkinUnlockNotice()
        {
            Fresh();
            Play.Start("crowd");
            Analytics analytics = Analytics.Record();
            Play.Do("wait 0.5");
            Play.Agree();
            Assert.Equal("units.default.name".Translate(), Text("WindowSkinUnlocked(Clone)/Name").text);
            Play.Do("click UIMain/WindowSkinUnlocked(Clone)/Ok");
            Long("longs.unlock.police").Set(100);
            ReferenceType.Purchases.GetData<DataPurchase>("zalrarel.citygangs.skins.ninja").Final(Payer, "t1");
            Play.Do("click UIMain/WindowMainMenu(Clone)/Settings");
            Play.Do("click UIMain/WindowSettingsCrowd(Clone)/Close");
            Play.Do("wait 0.1");
            Assert.Equal("units.police.name".Translate(), Text("WindowSkinUnlocked(Clone)/Name").text);
            Play.Do("click UIMain/WindowSkinUnlocked(Clone)/Ok");
            Play.Do("wait 0.1");
            Assert.Equal("units.ninja.name".Translate(), Text("WindowSkinUnlocked(Clone)/Name").text);
            Assert.Equal(new[] { "skin_unlock units.default,quest", "skin_unlock units.police,quest", "skin_unlock units.ninja,purchase" }, analytics.Sent.Where(e => e.StartsWith("skin_unlock")));
        }

        [Fact]
        public void StartARound()
        {
            Round();
            Assert.Equal(1, Long("longs.sessions").Value);
            PlayerCrowd me = Me;
            Assert.Equal(0, me.Team);
            Assert.Equal("Player 0", me.GetComponent<SingleNetPlayer>().NickName);
            Assert.True(me.GetComponent<TopDownPController>().IsMine);
            var action = me.transform.Find("ActionSphere");
            Assert.Equal(8f, action.GetComponent<SphereCollider>().radius);
            Assert.NotNull(action.GetComponent<Recruiter>());
            var attack = me.transform.Find("AttackSphere").GetComponent<SphereCollider>();
            Assert.True(attack.isTrigger);
            Assert.Equal(2f, attack.radius);
            Assert.Equal(5, me.Count);
            Assert.All(Gang.Skip(1), g => Assert.Equal(me.GetComponent<PController>(), g.GetComponent<ColliderInfo>().AI.Owner));
            Assert.True(Active("WindowBattle(Clone)"));
        }

        [Fact]
        public void RoundTimerAndRanking()
        {
            Lobby();
            Prefabs.Set(Manager, "timer", 12);
            Play.Do("click UIMain/WindowMainMenu(Clone)/Play");
            Play.Do("wait 2.1");
            Assert.Equal("10\nlabel_sec", Text("WindowTimeInformer(Clone)/Text").text);
            Assert.Equal(Color.yellow, Text("WindowTimeInformer(Clone)/Text").color);
            Play.Do("wait 8");
            Assert.Equal("2\nlabel_sec", Text("WindowTimeInformer(Clone)/Text").text);
            Assert.Equal(Color.red, Text("WindowTimeInformer(Clone)/Text").color);
            Play.Do("wait 2");
            Assert.True(Active("WindowResult(Clone)"));
            var rows = Host.Find("UIMain/WindowResult(Clone)/Top").GetComponentsInChildren<ItemTopRating>();
            var ranked = rows.Select(r => int.Parse(r.transform.Find("Place/Text").GetComponent<TMPro.TMP_Text>().text)).ToList();
            Assert.Equal(Enumerable.Range(1, 10), ranked);
            var counts = rows.Select(r => int.Parse(r.transform.Find("Count").GetComponent<TMPro.TMP_Text>().text)).ToList();
            Assert.Equal(counts.OrderByDescending(c => c), counts);
            Assert.Equal(Me.Count, Long("longs.peoples.max").Value);
        }

        [Fact]
        public void Gifts()
        {
            Round();
            UnitGift[] gifts = Object.FindObjectsOfType<UnitGift>();
            Assert.InRange(gifts.Length, 3, 8);
            Assert.All(gifts, g => Assert.Equal(1, g.transform.Cast<Transform>().Count(v => v.gameObject.activeSelf)));
            gifts[0].transform.position = Me.transform.position;
            Play.Do("wait 0.1");
            Assert.False(gifts[0].gameObject.activeSelf);
            Assert.Equal(1, Long("longs.unlock.police").Value);
            Assert.True(Active("WindowInformer(Clone)"));
            Play.Do("click UIMain/WindowBattle(Clone)");
            Long("longs.unlock.police").Set(100);
            StaticType.UI.Reaction(Message.RequestPage, Page.Base);
            Play.Do("wait 0.1");
            Assert.Empty(Object.FindObjectsOfType<UnitGift>());
            Play.Do("click UIMain/WindowMainMenu(Clone)/Play");
            Play.Do("wait 0.1");
            Assert.Empty(Object.FindObjectsOfType<UnitGift>());
        }
    
        [Fact]
        public void RoundEndAndAdPacing()
        {
            Lobby();
            Long("longs.peoples.bonus").Set(2);
            Long("longs.sessions").Set(5);
            Play.Do("click UIMain/WindowMainMenu(Clone)/Play");
            Play.Do("wait 0.1");
            Assert.NotEqual(0, Resource("resources.time.offer").Value);
            GameObject leader = Gang[0];
            Listener ui = Listener.On(StaticType.UI);
            Play.Do("key Escape");
            Assert.True(Active("WindowExit(Clone)"));
            Play.Do("click UIMain/WindowExit(Clone)/Exit");
            Play.Do("wait 1");
            Assert.Equal(0, Long("longs.peoples.bonus").Value);
            Assert.True(leader == null);
            Assert.Equal(5, Gang.Count);
            Assert.True(Active("WindowMainMenu(Clone)"));
            Assert.Equal(1, Resource("resources.resultCloseCount").Value);
            for (int i = 0; i < 5; i++)
            {
                StaticType.UI.Reaction(Message.ToHangar, false);
                Play.Do("wait 0.1");
            }
            Assert.Equal(6, Resource("resources.resultCloseCount").Value);
            Assert.Single(ui.Heard.Zip(ui.Parameters), h => h.First == Message.RequestPage && h.Second.Get<Page>(0) == Page.GetADSFree);
            ReferenceType.Purchases.GetData<DataPurchase>("zalrarel.citygangs.removeads").Final(Payer, "t1");
            StaticType.UI.Reaction(Message.ToHangar, false);
            Assert.Equal(6, Resource("resources.resultCloseCount").Value);
        }
    
        [Fact]
        public void BotPopulation()
        {
            Lobby();
            Resource("resources.experience").Set(10000);
            Play.Do("click UIMain/WindowMainMenu(Clone)/Play");
            WaitBots();
            Assert.Equal(1000f, Prefabs.Get<Clamper>(Dispatcher, "maxNeutralsCount").current);
            Assert.Equal(330f, Prefabs.Get<Clamper>(Dispatcher, "maxNeutralsOnScene").current);
            Assert.Equal(967, Pool.Count);
            Play.Do("wait 0.2");
            List<PlayerCrowd> bots = Others;
            Assert.Equal(Enumerable.Range(1, 9), bots.Select(b => b.Team));
            string[] nicks = { "Boss", "Tiger", "Rocket", "Shadow", "Viper", "Ghost", "Maverick", "Blaze", "Storm" };
            Assert.All(bots, b => Assert.Contains(b.Nick, nicks));
            Assert.All(bots, b => Assert.True(Prefabs.Get<List<Transform>>(b.Recruiter, "points").Count >= b.Rank.Level - 1));
            Assert.Contains(bots, b => b.Rank.Level > 1);
            Assert.All(bots, b => Assert.NotEqual(Unit("units.default"), Prefabs.Get<DataUnitCrowd>(b.GetComponent<ColliderInfo>().Customizer, "dataUnit")));
        }

        [Fact]
        public void NeutralRefill()
        {
            Lobby();
            Prefabs.Get<Clamper>(Dispatcher, "maxNeutralsOnScene").current = 100;
            Play.Do("click UIMain/WindowMainMenu(Clone)/Play");
            WaitBots();
            Assert.Equal(990, Pool.Count);
            int most = 0;
            for (int i = 0; i < 300; i++)
            {
                Host.Frame();
                most = Mathf.Max(most, Teams[-1]);
            }
            Assert.Equal(100, most);
            Assert.InRange(Teams[-1], 95, 100);
        }

        [Fact]
        public void RegisterABot()
        {
            Round();
            WaitBots();
            ColliderInfo bot = Others[0].GetComponent<ColliderInfo>();
            Assert.StartsWith("Bot[unit]; Team: 1; Number: ", bot.name);
            var gang = (AIGangs)bot.AI;
            Assert.InRange(gang.AgressionCount, 60, 100);
            Assert.Equal(7f, gang.AttackDistance);
            Assert.True(gang.Main);
            Assert.InRange(gang.Spawns.Count, 1, 3);
            Assert.All(gang.Spawns, s => Assert.True(Vector3.Distance(s.position, bot.transform.position) < 30));
            Assert.Equal(LayerMask.NameToLayer("Player_1"), bot.Attacker.gameObject.layer);
            AI neutral = Bots.First(b => b.Neutral && b.Owner == null);
            Assert.Equal(3f, neutral.AttackDistance);
            Assert.Equal(LayerMask.NameToLayer("Neutral"), neutral.GameObject.layer);
            Assert.Contains("; Team: -1; ", neutral.GameObject.name);
            // A leader that walked a way to its end still steers along a path when it follows.
            gang.MoveToPoint(bot.transform.position, 1000);
            gang.Follow(bot.transform.position + new Vector3(10, 0, 0));
            Assert.True(Prefabs.Get<Vector3>(gang, "direction").x > 0);
        }

        [Fact]
        public void RoundCleanupAndTeamTransfer()
        {
            Round();
            WaitBots();
            int neutrals = Teams[-1], mine = Teams[0];
            Dispatcher.Kill(new Vector3(50, 0, 50));
            Assert.Equal(neutrals + 10, Teams[-1]);
            AI dropped = Bots.Last();
            Assert.True(Vector3.Distance(dropped.GameObject.transform.position, new Vector3(50, 0, 50)) <= 2);
            Me.Recruiter.SetMine(dropped.ColliderInfo, false);
            Assert.Equal(neutrals + 9, Teams[-1]);
            Assert.Equal(mine + 1, Teams[0]);
            // More than 40 units from its place in the crowd, a member is set neutral again.
            Assert.True(dropped.Follow(dropped.PController.position + new Vector3(60, 0, 0)));
            Assert.Null(dropped.Owner);
            StaticType.UI.Reaction(Message.GamePhase, GamePhase.Result);
            Assert.All(Bots, b => Assert.False(b.Enabled || b.PController.Enabled));
            StaticType.UI.Reaction(Message.RequestPage, Page.Base);
            Play.Do("wait 0.1");
            Assert.Empty(Bots);
            Assert.Empty(Pool);
            Assert.Empty(Players);
            Assert.Equal(5, Gang.Count);
        }
    
        /// <summary>Ten free neutrals dropped at a point, as a kill drops them.</summary>
        private static List<AI> Drop(Vector3 position)
        {
            Dispatcher.Kill(position);
            return Bots.Skip(Bots.Count - 10).ToList();
        }

        [Fact]
        public void BotTargeting()
        {
            Round();
            WaitBots();
            AI neutral = Bots.First(b => b.Neutral && b.Owner == null);
            Assert.True(neutral.Search(false));
            PlayerCrowd hunter = Others[0];
            var gang = (AIGangs)hunter.GetComponent<ColliderInfo>().AI;
            foreach (AI unit in Drop(hunter.transform.position))
            {
                hunter.Recruiter.SetMine(unit.ColliderInfo, false);
            }
            Assert.True(gang.Search(true));
            PlayerCrowd prey = Prefabs.Get<Transform>(gang, "targetTransform").GetComponent<PlayerCrowd>();
            Assert.True(prey.Count < hunter.Count);
            Assert.Contains(prey.OnChange.GetInvocationList(), d => d.Target == gang);
            foreach (AI unit in Drop(prey.transform.position).Concat(Drop(prey.transform.position)))
            {
                prey.Recruiter.SetMine(unit.ColliderInfo, false);
            }
            Assert.DoesNotContain(prey.OnChange.GetInvocationList(), d => d.Target == gang);
            Assert.Null(Prefabs.Get<AIActionBase>(gang, "currentAction"));
        }

        [Fact]
        public void RecruitOnTouch()
        {
            Round();
            WaitBots();
            List<PlayerCrowd> lone = Others.Where(p => p.Count == 1 && !p.IsDead).ToList();
            List<AI> neutrals = Drop(new Vector3(70, 0, -70));
            Assert.All(neutrals, n => Assert.Null(n.ColliderInfo.Attacker.Recruiter));
            lone[0].transform.position = new Vector3(75, 0, 75);
            Play.Do("wait 0.2");
            neutrals[0].GameObject.transform.position = new Vector3(76, 0, 75);
            neutrals[1].GameObject.transform.position = new Vector3(74, 0, 75);
            Play.Do("wait 0.1");
            Assert.Equal(2, lone[0].Count);
            Assert.Single(neutrals, n => n.Owner == lone[0].Controller);
            Me.transform.position = new Vector3(-70, 0, 70);
            Play.Do("wait 0.2");
            int count = Me.Count;
            PlayerCrowd taken = Others.First(p => p.Count == 1 && !p.IsDead);
            taken.transform.position = new Vector3(-70, 0, 71);
            Play.Do("wait 0.1");
            Assert.True(taken.IsDead);
            Assert.Same(Me.Controller, taken.GetComponent<ColliderInfo>().AI.Owner);
            Assert.False(Me.IsDead);
            Assert.True(Me.Count > count);
        }

        [Fact]
        public void UnitLinks()
        {
            Round();
            ColliderInfo leader = Gang[0].GetComponent<ColliderInfo>(), follower = Gang[1].GetComponent<ColliderInfo>();
            Assert.Same(Me, leader.Player);
            Assert.Same(leader.transform.Find("AttackSphere").GetComponent<Attacker>(), leader.Attacker);
            Assert.Same(leader, StaticType.CollidersContainer.Instance<IColliderInfoContainer>().GetInfo(leader.Attacker.GetComponent<Collider>()));
            Assert.Same(leader.GetComponent<PController>(), leader.PController);
            Assert.Same(leader.GetComponent<SettingsContainer>(), leader.SettingsContainer);
            Assert.Null(leader.AI);
            Assert.Same(follower.PController.AI, follower.AI);
            Assert.Equal("unit_model(Clone)", leader.Model.name);
            Assert.Same(leader.Model.GetComponent<CustomizerCrowd>(), leader.Customizer);
        }

        [Fact]
        public void CrowdPlayer()
        {
            Lobby();
            Long("longs.kills.session").Set(3);
            Play.Do("click UIMain/WindowMainMenu(Clone)/Play");
            Play.Do("wait 0.1");
            Assert.Equal(new Vector3(0, 5.5f, 0), Me.Root.localPosition);
            Assert.Same(Gang[0].GetComponent<ColliderInfo>().Model.transform, Me.Root.parent);
            ColorUtility.TryParseHtmlString("#2F7FFF", out Color blue);
            Assert.Equal(blue, Me.Color);
            Assert.Equal("Player_0", Me.Nick);
            Assert.Equal(0, Long("longs.kills.session").Value);
            Listener ui = Listener.On(StaticType.UI);
            foreach (AI unit in Drop(Vector3.zero).Take(5))
            {
                Me.Recruiter.SetMine(unit.ColliderInfo, false);
            }
            Assert.Equal(10, Me.Count);
            Assert.Equal(9f / 199f, ui.Parameters[ui.Heard.IndexOf(Message.Zoom)].Get<float>(0), 4);
            Assert.Single(ui.Heard, m => m == Message.Zoom);
        }

        [Fact]
        public void RankPlaceDeathFinal()
        {
            Round();
            WaitBots();
            Analytics analytics = Analytics.Record();
            Prefabs.Set(Me, "analitycs", analytics);
            Assert.Equal(Mathf.Clamp(Me.Position, 1, 4), Me.Reward.Place);
            Me.Final(true);
            Assert.Equal(Me.Count, Long("longs.peoples.max").Value);
            Assert.StartsWith("player_run_finish timeout," + Me.Count + ",-1,0,", analytics.Sent.Last());
            List<AI> followers = Gang.Skip(1).Select(g => g.GetComponent<ColliderInfo>().AI).ToList();
            Listener ui = Listener.On(StaticType.UI);
            Me.SetDead(Others[0]);
            Assert.All(followers, f => Assert.Null(f.Owner));
            Assert.Equal(1, Me.Count);
            Assert.Equal(-1, Me.Reward.Place);
            Assert.Equal(0, ui.Parameters[ui.Heard.IndexOf(Message.Disconnected)].Get<int>(0));
            Assert.True(Active("WindowOwnKilled(Clone)"));
        }

        [Fact]
        public void OwnCrowdEliminated()
        {
            Round();
            WaitBots();
            PlayerCrowd killer = Others[2];
            Me.SetDead(killer);
            Assert.Equal(killer.Nick, Text("WindowOwnKilled(Clone)/Killer").text);
            Assert.Equal(killer.Color, Text("WindowOwnKilled(Clone)/Killer").color);
            Assert.Equal(Me.Position.ToString(), Text("WindowOwnKilled(Clone)/Position").text);
            Assert.Equal("10", Text("WindowOwnKilled(Clone)/Reward/Amount").text);
            double gold = Resource("resources.gold").Value;
            Play.Do("click UIMain/WindowOwnKilled(Clone)/Ok");
            Play.Do("wait 1");
            Assert.Equal(gold + 10, Resource("resources.gold").Value);
            Assert.True(Active("WindowMainMenu(Clone)"));
            Assert.Equal(5, Gang.Count);
        }
    
        [Fact]
        public void SkinAMember()
        {
            Lobby();
            CustomizerCrowd customizer = Gang[1].GetComponent<ColliderInfo>().Customizer;
            var body = customizer.GetComponentInChildren<SkinnedMeshRenderer>();
            GameObject source = Prefabs.Spawn("Prefabs/Units/unit_model");
            var skin = source.GetComponentInChildren<SkinnedMeshRenderer>();
            skin.sharedMesh = Resources.Load<Mesh>("Meshes/Units/ninja");
            Unit("units.ninja").Reference.Skin = skin;
            Material material = Resources.Load<Material>("Materials/Units/ninja");
            customizer.SetData(Unit("units.ninja"), material);
            Assert.Equal(new[] { material, material }, body.sharedMaterials);
            Assert.Same(skin.sharedMesh, body.sharedMesh);
            Assert.Equal(new[] { customizer.transform.Find("Hips"), customizer.transform.Find("Hips/Spine") }, body.bones);
            skin.bones[1].name = "Chest";
            customizer.SetData(Unit("units.ninja"), material);
            Assert.Same(customizer.transform.Find("Hips/Spine"), body.bones[1]);
            customizer.SetMaterial(Resources.Load<Material>("Materials/Units/police"));
            Assert.All(body.sharedMaterials, m => Assert.Equal("police", m.name));
        }

        [Fact]
        public void PlaceReward()
        {
            Lobby();
            ReferenceRewardPlace reward = ReferenceType.Rewards.GetRefs<ReferenceRewardsPlace>().ItemsByPlace[1];
            double gold = Resource("resources.gold").Value;
            Assert.False(reward.Get(Payer, false, null));
            Assert.Equal(gold + 100, Resource("resources.gold").Value);
            bool? result = null;
            Assert.True(reward.Get(Payer, true, r => result = r));
            Play.Do("wait 0.5");
            Assert.True(result);
            Assert.Equal(gold + 200, Resource("resources.gold").Value);
            reward.Get(Payer, true, null);
            Play.Do("wait 0.5");
            Assert.Equal(gold + 300, Resource("resources.gold").Value);
            FakeAds.FailNext = true;
            reward.Get(Payer, true, r => result = r);
            Play.Do("wait 0.5");
            Assert.False(result);
            Assert.Equal(gold + 300, Resource("resources.gold").Value);
        }

        [Fact]
        public void CrowdMovement()
        {
            Round();
            var controller = Gang[0].GetComponent<TopDownPController>();
            Transform interpolator = controller.Model.transform.parent;
            Assert.Equal("interpolator", interpolator.name);
            Assert.Equal(3.5f, interpolator.GetComponent<SphereCollider>().radius);
            Assert.Equal(LayerMask.NameToLayer("PlayerObstacle"), interpolator.gameObject.layer);
            Play.Do("axis Horizontal 1");
            Play.Do("wait 0.5");
            Vector3 velocity = controller.Rigidbody.velocity;
            Assert.Equal(10f, velocity.magnitude, 3);
            Assert.Equal(0f, velocity.y);
            Assert.True(controller.transform.position.x > interpolator.position.x);
            Assert.Equal(1f, controller.Model.GetComponent<Animator>().GetFloat("Speed_f"));
        }

        [Fact]
        public void SkinData()
        {
            Lobby();
            Assert.Same(Unit("units.default"), Units.Current);
            Assert.Same(Unit("units.neutral"), Units.Neutral);
            Assert.True(Unit("units.default").Available(Payer));
            Assert.False(Unit("units.police").Available(Payer));
            Assert.False(Unit("units.ninja").Available(Payer));
            Units.Current = Unit("units.police");
            Assert.Single(Units.Items, u => ((DataUnitCrowd)u).Used);
            Assert.Same(Unit("units.police"), Units.Current);
            Long("longs.unlock.police").Set(100);
            Assert.True(Unit("units.police").Available(Payer));
            ReferenceType.Purchases.GetData<DataPurchase>("zalrarel.citygangs.skins.ninja").Final(Payer, "t1");
            Assert.True(Unit("units.ninja").Available(Payer));
            Assert.True(Unit("units.ninja").Bought);
            var inScene = new List<DataUnitCrowd> { Unit("units.neutral"), Unit("units.default"), Unit("units.police") };
            Assert.Same(Unit("units.ninja"), Units.GetRandom(inScene));
        }
    
        [Fact]
        public void MainMenu()
        {
            Lobby();
            // The sale runs 24 hours on the device clock from the first look at the offer.
            Assert.Matches("^(24:00:00|23:59:[0-5][0-9])$", Text("WindowMainMenu(Clone)/Offer/Time").text);
            Assert.True(Active("WindowMainMenu(Clone)/Offer"));
            Assert.True(Active("WindowMainMenu(Clone)/Bonus"));
            Assert.True(Active("WindowMainMenu(Clone)/FreeAds"));
            Play.Do("click UIMain/WindowMainMenu(Clone)/FreeAds");
            Assert.Equal("0.99 USD", Text("WindowGetADSFreeMergeGame(Clone)/Buy/Caption").text);
            Play.Do("click UIMain/WindowGetADSFreeMergeGame(Clone)/Close");
            Play.Do("click UIMain/WindowMainMenu(Clone)/Nick");
            Play.Do("click UIMain/WindowEditUsername(Clone)/Name");
            Play.Do("type Bob");
            Play.Do("click UIMain/WindowEditUsername(Clone)/Continue");
            Play.Do("wait 0.5");
            Assert.Equal("Bob", ReferenceType.Strings.GetData<DataString>("strings.login").Value);
            Long("longs.peoples.max").Set(42);
            Long("longs.wins.daily").Set(1);
            Long("longs.peoples.bonus").Set(10);
            Assert.False(Active("WindowMainMenu(Clone)/Bonus"));
            ReferenceType.Purchases.GetData<DataPurchase>("zalrarel.citygangs.removeads").Final(Payer, "t1");
            Assert.False(Active("WindowMainMenu(Clone)/FreeAds"));
            Listener ui = Listener.On(StaticType.UI);
            Play.Do("click UIMain/WindowMainMenu(Clone)/Nick");
            Assert.Equal(new object[] { Page.EditUserName, Page.Base }, ui.Parameters[ui.Heard.IndexOf(Message.SetPage)]);
            Play.Do("click UIMain/WindowMainMenu(Clone)/Settings");
            Play.Do("click UIMain/WindowSettingsCrowd(Clone)/Close");
            Assert.Equal("42", Text("WindowMainMenu(Clone)/Rank").text);
            Play.Do("click UIMain/WindowMainMenu(Clone)/Skins");
            Play.Do("click UIMain/WindowSkins(Clone)/Close");
            Play.Do("wait 1");
            Assert.True(Active("WindowRateUs"));
        }

        [Fact]
        public void Settings()
        {
            Lobby();
            Play.Do("click UIMain/WindowMainMenu(Clone)/Settings");
            Assert.Equal("c_version: " + StaticType.DevelopmentInfo.Instance<IDevelopmentInfo>().Version, Text("WindowSettingsCrowd(Clone)/Version").text);
            Assert.Equal(ReferenceType.Strings.GetData<DataString>("strings.login").Value, Text("WindowSettingsCrowd(Clone)/Nick").text);
            Assert.Equal("c_id: 0", Text("WindowSettingsCrowd(Clone)/Id").text);
            Assert.True(Active("WindowSettingsCrowd(Clone)/RateUs"));
            Assert.True(Active("WindowSettingsCrowd(Clone)/FreeAds"));
            Play.Do("click UIMain/WindowSettingsCrowd(Clone)/Close");
            ReferenceType.Bools.GetData<DataBool>("bools.rateUs").Set(true);
            ReferenceType.Purchases.GetData<DataPurchase>("zalrarel.citygangs.removeads").Final(Payer, "t1");
            Play.Do("click UIMain/WindowMainMenu(Clone)/Settings");
            Assert.False(Active("WindowSettingsCrowd(Clone)/RateUs"));
            Assert.False(Active("WindowSettingsCrowd(Clone)/FreeAds"));
        }

        [Fact]
        public void Exit()
        {
            Lobby();
            Play.Do("click UIMain/WindowMainMenu(Clone)/Exit");
            Assert.True(Active("WindowExit(Clone)"));
            StaticType.UI.Reaction(Message.SetPage, Page.Settings);
            Assert.True(Active("WindowExit(Clone)"));
            Play.Do("click UIMain/WindowExit(Clone)/Cancel");
            Play.Do("wait 1");
            Assert.False(Active("WindowExit(Clone)"));
            Assert.True(Active("WindowMainMenu(Clone)"));
            Play.Do("click UIMain/WindowMainMenu(Clone)/Exit");
            Play.Do("click UIMain/WindowExit(Clone)/Exit");
            Play.Do("wait 1");
            Assert.True(Quit());
            Hero();
            Open(Page.Base);
            Play.Do("key Escape");
            Play.Do("click UIMain/WindowExitFlappyHero(Clone)/Exit");
            Assert.True(Quit());
        }

        /// <summary>Whether the game asked to quit: the prompt loop then ends before its first command.</summary>
        private static bool Quit()
        {
            var prompt = new System.IO.StringWriter();
            Host.Run(new System.IO.StringReader("wait 0"), prompt);
            return prompt.ToString() == "";
        }
    
        [Fact]
        public void RoundResults()
        {
            Lobby();
            Prefabs.Set(Manager, "timer", 2);
            Play.Do("click UIMain/WindowMainMenu(Clone)/Play");
            WaitBots();
            Others[0].SetDead(Others[1]);
            Play.Do("wait 1.2");
            ItemTopRating[] rows = Host.Find("UIMain/WindowResult(Clone)/Top").GetComponentsInChildren<ItemTopRating>(true);
            Assert.Equal(10, rows.Length);
            Assert.Equal(Enumerable.Range(1, 10).Select(i => i.ToString()), rows.Select(r => r.transform.Find("Place/Text").GetComponent<TMPro.TMP_Text>().text));
            ColorUtility.TryParseHtmlString("#EBBE14", out Color gold1);
            Assert.Equal(gold1, rows[0].transform.Find("Place/Text").GetComponent<TMPro.TMP_Text>().color);
            Assert.True(rows[9].transform.Find("Death").gameObject.activeSelf);
            Assert.False(rows[9].transform.Find("Place").gameObject.activeSelf);
            int place = Me.Position;
            Assert.Equal(place <= 3 ? 1 : 0, Long("longs.wins.daily").Value);
            double gold = Resource("resources.gold").Value;
            FakeAds.FailNext = true;
            Play.Do("click UIMain/WindowResult(Clone)/Double");
            Play.Do("wait 1");
            Assert.Equal("warning_text_no_video", Text("PanelWarning/Panel/Text").text);
            Assert.True(Active("WindowResult(Clone)"));
            Assert.Equal(gold, Resource("resources.gold").Value);
            double reward = Me.Reward.Amount;
            Play.Do("click UIMain/WindowResult(Clone)/Double");
            Play.Do("wait 1");
            Assert.Equal(gold + 2 * reward, Resource("resources.gold").Value);
            // Back in the lobby; a win today brings the rate-us question up first.
            Assert.True(Active(place <= 3 ? "WindowRateUs" : "WindowMainMenu(Clone)"));
            Assert.Equal(0, Resource("resources.resultCloseCount").Value);
        }

        [Fact]
        public void RankUpAndToasts()
        {
            Round();
            WaitBots();
            IRank rank = StaticType.RankSystem.Instance<IRankSystem>().GetRank(1);
            StaticType.UI.Reaction(Message.RequestPage, Page.LevelUp, rank);
            Assert.Equal("rank_2", Host.Find("UIMain/WindowRankUp(Clone)/Rank").GetComponent<Image>().sprite.name);
            Assert.Equal("+100", Text("WindowRankUp(Clone)/Reward/Amount").text);
            Assert.Equal("gold", Host.Find("UIMain/WindowRankUp(Clone)/Reward").GetComponent<Image>().sprite?.name);
            Me.transform.position = new Vector3(-70, 0, 70);
            Play.Do("wait 0.2");
            PlayerCrowd killed = Others.First(p => p.Count == 1 && !p.IsDead);
            killed.transform.position = new Vector3(-70, 0, 71);
            Play.Do("wait 0.1");
            Assert.Equal(killed.Nick + "caption_kill_to", Text("WindowInformer(Clone)/Top").text);
            Assert.Equal(("caption_you", Color.red), (Text("WindowInformer(Clone)/Bottom").text, Text("WindowInformer(Clone)/Bottom").color));
            StaticType.UI.Reaction(Message.RequestPage, Page.Congratulation, Me);
            Assert.Equal(("caption_killed", Color.red), (Text("WindowInformer(Clone)/Top").text, Text("WindowInformer(Clone)/Top").color));
            Assert.False(Active("WindowInformer(Clone)/Icon"));
            Play.Do("wait 2.1");
            Assert.False(Active("WindowInformer(Clone)"));
            StaticType.UI.Reaction(Message.SetPage, Page.TimeInformer, "label_sec", Color.green, 3);
            Play.Do("wait 2.5");
            Assert.Equal(("label_sec", Color.green), (Text("WindowTimeInformer(Clone)/Text").text, Text("WindowTimeInformer(Clone)/Text").color));
            Play.Do("wait 0.6");
            Assert.False(Active("WindowTimeInformer(Clone)"));
            StaticType.UI.Reaction(Message.SetPage, Page.GlobalMap);
            var blinks = new List<Color>();
            for (int i = 0; i < 3; i++)
            {
                blinks.Add(Text("PanelNewIsland(Clone)/Caption").color);
                Play.Do("wait 0.4");
            }
            Assert.Equal(new[] { Color.white, Color.red, Color.white }, blinks);
            Play.Do("wait 2");
            Assert.False(Active("PanelNewIsland(Clone)"));
        }
    
        private static List<string> Cards(Transform content) => content.Cast<Transform>().Select(t => Prefabs.Get<DataUnitCrowd>(t.GetComponent<ItemSkin>(), "dataUnit").ReferenceId).ToList();

        [Fact]
        public void SkinsShop()
        {
            Lobby();
            Listener ui = Listener.On(StaticType.UI);
            Play.Do("click UIMain/WindowMainMenu(Clone)/Skins");
            Transform content = Host.Find("UIMain/WindowSkins(Clone)/Scroll/Content").transform;
            Assert.Equal(new[] { "units.default", "units.police", "units.ninja", "units.neutral" }, Cards(content));
            Assert.True(content.GetChild(0).GetComponent<Toggle>().isOn);
            Assert.False(Active("WindowMainMenu(Clone)"));
            var scroll = Host.Find("UIMain/WindowSkins(Clone)/Scroll").GetComponent<ScrollRect>();
            for (int i = 0; i < 5; i++)
            {
                Play.Do("click UIMain/WindowSkins(Clone)/Right");
                Play.Do("wait 0.5");
            }
            Assert.Equal(1f, scroll.horizontalNormalizedPosition);
            Assert.Equal("units.neutral.name".Translate(), Text("WindowSkins(Clone)/Name").text);
            content.GetChild(1).GetComponent<Button>().onClick.Invoke();
            Assert.True(Active("WindowSkins(Clone)/Informer/ItemSkinInformer(Clone)/Locked"));
            Assert.Equal("0/100", Text("WindowSkins(Clone)/Informer/ItemSkinInformer(Clone)/Locked/Text").text);
            Assert.False(Active("WindowSkins(Clone)/Unlock"));
            content.GetChild(2).GetComponent<Button>().onClick.Invoke();
            Assert.True(Active("WindowSkins(Clone)/Unlock"));
            FakeStore.PayNextPurchase = true;
            Play.Do("click UIMain/WindowSkins(Clone)/Unlock");
            Play.Do("wait 0.5");
            Assert.True(Unit("units.ninja").Available(Payer));
            Assert.Equal(new[] { "units.default", "units.ninja", "units.police", "units.neutral" }, Cards(content));
            Assert.False(Active("WindowSkins(Clone)/Unlock"));
            Assert.True(Active("WindowSkins(Clone)/Informer/ItemSkinInformer(Clone)/Selected"));
            for (int i = 0; i < 3; i++)
            {
                Play.Do("click UIMain/WindowSkins(Clone)/Close");
                Play.Do("wait 0.5");
                // The bought skin is announced on the way back.
                Play.Do("click UIMain/WindowSkinUnlocked(Clone)/Ok");
                Play.Do("click UIMain/WindowMainMenu(Clone)/Skins");
            }
            Assert.Equal(3, Resource("resources.skinCloseCount").Value);
            Assert.Single(ui.Heard.Zip(ui.Parameters), h => h.First == Message.RequestPage && h.Second.Get<Page>(0) == Page.GetADSFree);
        }

        [Fact]
        public void SelectSkin()
        {
            Lobby();
            Long("longs.unlock.police").Set(100);
            Play.Do("click UIMain/WindowMainMenu(Clone)/Skins");
            Transform content = Host.Find("UIMain/WindowSkins(Clone)/Scroll/Content").transform;
            content.GetChild(1).GetComponent<Button>().onClick.Invoke();
            Assert.True(Active("WindowSkins(Clone)/Informer/ItemSkinInformer(Clone)/Selected/Toggle/Select"));
            Play.Do("click UIMain/WindowSkins(Clone)/Informer/ItemSkinInformer(Clone)/Selected/Toggle");
            Assert.Same(Unit("units.police"), Units.Current);
            Assert.False(Unit("units.default").Used);
            Assert.True(Active("WindowSkins(Clone)/Informer/ItemSkinInformer(Clone)/Selected/Toggle/Selected"));
            Assert.Equal("units.police", Gang[0].name);
        }
    
        [Fact]
        public void OffersAndSeasonsWindows()
        {
            Lobby();
            DataPurchase offer = ReferenceType.Purchases.GetData<DataPurchase>("zalrarel.citygangs.offers.ironman");
            Play.Do("click UIMain/WindowMainMenu(Clone)/Offer");
            Assert.Matches("^(24:00:00|23:59:[0-5][0-9])$", Text("WindowVIP(Clone)/Time").text);
            Assert.Equal("0.99 USD", Text("WindowVIP(Clone)/Buy/Caption").text);
            Play.Do("click UIMain/WindowVIP(Clone)/Buy");
            Play.Do("wait 0.5");
            Assert.Equal(0, offer.Count);
            Assert.True(Active("WindowMainMenu(Clone)"));
            FakeStore.PayNextPurchase = true;
            Play.Do("click UIMain/WindowMainMenu(Clone)/Offer");
            Play.Do("click UIMain/WindowVIP(Clone)/Buy");
            Play.Do("wait 0.5");
            Assert.Equal(1, offer.Count);
            Assert.Equal(10, Long("longs.peoples.bonus").Value);
            Hero();
            Open(Page.GameMode);
            Assert.Equal("seasons.summer.name", Text("WindowSeasons(Clone)/Name").text);
            Play.Do("click UIMain/WindowSeasons(Clone)/Right");
            Play.Do("wait 0.5");
            Assert.Equal(("seasons.winter.name", true, false), (Text("WindowSeasons(Clone)/Name").text, Active("WindowSeasons(Clone)/Buy"), Active("WindowSeasons(Clone)/Play")));
            FakeStore.PayNextPurchase = true;
            Play.Do("click UIMain/WindowSeasons(Clone)/Buy");
            Play.Do("wait 0.5");
            Assert.True(ReferenceType.Seasons.GetData<DataSeason>("seasons.winter").Bought);
            Assert.True(Active("WindowSeasons(Clone)/Play"));
            Play.Do("click UIMain/WindowSeasons(Clone)/Right");
            Play.Do("wait 0.5");
            Assert.Equal("seasons.summer.name", Text("WindowSeasons(Clone)/Name").text);
            Open(Page.CongratulationFeature, ReferenceType.Purchases.GetData<DataPurchase>("hero.seasons.winter"));
            Assert.Equal("winter", Host.Find("UIMain/WindowNewSeason(Clone)/Icon").GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void MatchLeaderboards()
        {
            Round();
            WaitBots();
            Me.Recruiter.SetMine(Drop(new Vector3(80, 0, 80))[0].ColliderInfo, false);
            Transform rows = Host.Find("UIMain/WindowBattle(Clone)/Top/Rows").transform;
            List<PlayerCrowd> order = Players.Where(p => !p.IsDead).OrderByDescending(p => p.Count).ToList();
            Assert.Equal(3, rows.childCount);
            Assert.Equal(order.Take(3).Select(p => p.Nick), rows.Cast<Transform>().Select(r => r.Find("Nick").GetComponent<TMPro.TMP_Text>().text));
            Assert.Equal(("#1", Me.Color), (Text("WindowBattle(Clone)/Top/Rows/ItemTopPlayer(Clone)/Place").text, Text("WindowBattle(Clone)/Top/Rows/ItemTopPlayer(Clone)/Place").color));
            PlayerCrowd[] rivals = Others.Take(3).ToArray();
            foreach (PlayerCrowd rival in rivals)
            {
                foreach (AI unit in Drop(new Vector3(80, 0, -80)))
                {
                    rival.Recruiter.SetMine(unit.ColliderInfo, false);
                }
            }
            Assert.True(Active("WindowBattle(Clone)/Top/Own/ItemTopPlayer(Clone)"));
            Assert.Equal("#4", Text("WindowBattle(Clone)/Top/Own/ItemTopPlayer(Clone)/Place").text);
            foreach (AI unit in Drop(new Vector3(80, 0, -80)))
            {
                Others[3].Recruiter.SetMine(unit.ColliderInfo, false);
            }
            Assert.Equal("#5", Text("WindowBattle(Clone)/Top/Own/ItemTopPlayer(Clone)/Place").text);
            Assert.DoesNotContain("Player_0", rows.Cast<Transform>().Select(r => r.Find("Nick").GetComponent<TMPro.TMP_Text>().text));
        }

        [Fact]
        public void PlayerMarkers()
        {
            Round();
            WaitBots();
            Play.Do("wait 0.1");
            Transform markers = Host.Find("UIMain/WindowBattle(Clone)/Markers").transform;
            Assert.Equal(10, markers.childCount);
            Transform mine = markers.Find("units.default");
            Assert.Equal(("Player_0", Me.Count.ToString()), (mine.Find("Nick").GetComponent<TMPro.TMP_Text>().text, mine.Find("Points/Count").GetComponent<TMPro.TMP_Text>().text));
            Assert.Equal(Me.Color, mine.Find("Points").GetComponent<Image>().color);
            Assert.Equal("rank_1", mine.Find("Rank").GetComponent<Image>().sprite.name);
            Assert.True(mine.Find("Nick").gameObject.activeSelf);
            PlayerCrowd far = Others[0];
            far.transform.position = Me.transform.position + new Vector3(300, 0, 0);
            Play.Do("wait 0.1");
            Transform marker = markers.Find(far.name);
            Assert.False(marker.Find("Nick").gameObject.activeSelf);
            Assert.NotEqual(0f, marker.Find("Rotator").localEulerAngles.z);
            Vector2 at = ((RectTransform)marker).anchoredPosition;
            Assert.InRange(at.x, 128, 1920 - 128);
            Assert.InRange(at.y, 128, 1080 - 128);
            Object.Destroy(far.gameObject);
            Play.Do("wait 0.1");
            Assert.True(marker == null);
        }
    
        [Fact]
        public void FortuneWheel()
        {
            Hero();
            Open(Page.Roulette, Page.Result);
            Assert.Equal("200", Text("WindowFortuneHero(Clone)/RollIn/Amount").text);
            Assert.False(Active("WindowFortuneHero(Clone)/Start"));
            var sectors = Host.Find("UIMain/WindowFortuneHero(Clone)/Sectors").GetComponentsInChildren<Toggle>();
            bool first = sectors[0].isOn;
            Play.Do("wait 1");
            Assert.Equal((!first, first), (sectors[0].isOn, sectors[1].isOn));
            var rewards = ReferenceType.Roulettes.GetData<DataRoulette>("roulettes.main").Reference.Rewards.Items.Cast<ReferencePrice>().ToList();
            Assert.All(rewards, r => Assert.False(ReferenceType.Units.GetData<DataUnitHero>(r.ResourceId).Bought));
            Resource("resources.gold").Increment(300);
            Assert.Equal("500", Text("WindowFortuneHero(Clone)/Start/Cost").text);
            Play.Do("click UIMain/WindowFortuneHero(Clone)/Start");
            Play.Do("wait 3");
            Assert.Equal(600, Resource("resources.gold").Value);
            for (int i = 0; i < 500 && Resource("resources.gold").Value > 100; i++)
            {
                Host.Frame();
            }
            Assert.Equal(100, Resource("resources.gold").Value);
            Assert.Single(sectors, t => t.isOn);
            Play.Do("wait 1.1");
            Assert.True(Active("WindowsCongratulationReward(Clone)"));
            Assert.Equal("caption_you_got ", Text("WindowsCongratulationReward(Clone)/Caption").text);
            // With one unbought hero left for two rewards, the wheel offers that hero and opens.
            HeroUnit("units.knight").Bought = HeroUnit("units.ninja").Bought = true;
            HeroUnit("units.ironman").Bought = false;
            Open(Page.Roulette, Page.Result);
            Assert.Equal("units.ironman", rewards[0].ResourceId);
        }

        private static DataUnitHero HeroUnit(string id) => ReferenceType.Units.GetData<DataUnitHero>(id);

        [Fact]
        public void Chest()
        {
            Hero();
            Open(Page.ChestOpen, 5, Page.Settings);
            Listener ui = Listener.On(StaticType.UI);
            Play.Do("click UIMain/WindowOpenChest(Clone)/Open");
            Play.Do("wait 1");
            Assert.Equal(8, ui.Parameters[ui.Heard.IndexOf(Message.AchieveIncrement)].Get<int>(0));
            Assert.Equal(15, ui.Parameters[ui.Heard.IndexOf(Message.SoundRequest)].Get<int>(0));
            Assert.Equal(5, ui.Heard.Count(m => m == Message.AddMoney));
            Assert.Equal(305, Resource("resources.gold").Value);
            Assert.Equal("chest_2", Host.Find("UIMain/WindowOpenChest(Clone)/Chest").GetComponent<Image>().sprite.name);
            Assert.False(Active("WindowOpenChest(Clone)/Crown"));
            Play.Do("wait 2.5");
            Assert.Equal(Page.Settings, StaticType.UI.Instance<IUI>().CurrentPage);
        }

        [Fact]
        public void ContinueForAnAd()
        {
            Hero();
            Open(Page.Respawn);
            Play.Do("wait 1");
            Assert.Equal("9", Text("WindowDeathContinue(Clone)/Time").text);
            Play.Do("wait 8");
            Assert.True(Active("WindowDeathHero(Clone)"));
            Open(Page.Respawn);
            // Heard first: the order logic after it has no scene manager to pass ToBattle to.
            var ui = new Listener();
            StaticType.UI.Instance<UIMain>().Subscribers.Insert(0, ui);
            Play.Do("click UIMain/WindowDeathContinue(Clone)/Ads");
            Play.Do("wait 0.5");
            Assert.Equal(Page.Battle, ui.Parameters[ui.Heard.IndexOf(Message.RequestPage)].Get<Page>(0));
            Assert.Contains(Message.ToBattle, ui.Heard);
        }

        [Fact]
        public void RewardCongratulation()
        {
            Hero();
            var reward = new ReferenceRewardUniversal(new Dictionary<string, object> { ["id"] = "rewards.gold", ["resourceType"] = 1L, ["resourceId"] = "resources.gold", ["amount"] = 50d });
            reward.TextRight = "label_gold";
            Open(Page.Congratulation, reward, Page.Settings);
            Assert.Equal("caption_you_got label_gold", Text("WindowsCongratulationReward(Clone)/Caption").text);
            Assert.Equal("gold", Host.Find("UIMain/WindowsCongratulationReward(Clone)/Icon").GetComponent<Image>().sprite.name);
            Play.Do("wait 3.1");
            Assert.Equal(Page.Settings, StaticType.UI.Instance<IUI>().CurrentPage);
            reward.TextLeft = "label_coins";
            Open(Page.Congratulation, reward, Page.Base);
            Assert.Equal("caption_you_got label_coins", Text("WindowsCongratulationReward(Clone)/Caption").text);
            Play.Do("click UIMain/WindowsCongratulationReward(Clone)/Ok");
            Play.Do("wait 0.1");
            Assert.Equal(Page.Base, StaticType.UI.Instance<IUI>().CurrentPage);
        }
    
        [Fact]
        public void SeasonsDataAndCrowdTables()
        {
            Lobby();
            var tables = StaticType.ReferencesContainer.Instance<IReferencesContainer>();
            Assert.Equal(4, tables.GetRefs<ReferenceUnitsCrowd>(ReferenceType.Units).Items.Count);
            Assert.Equal("ranks.002", tables.GetRefs<ReferenceRanks>(ReferenceType.Ranks).Items[1].Id);
            Assert.Single(tables.GetRefs<ReferenceQuests>(ReferenceType.Quests).Items);
            Assert.Equal(5, tables.GetRefs<ReferenceRewardsPlace>(ReferenceType.Rewards).Items.Count);
            Assert.NotNull(tables.GetRefs<ReferenceActionsADS>(ReferenceType.Actions));
            Assert.Equal(4, Units.Items.Count);
            Assert.Single(ReferenceType.Quests.GetDatas<DataQuests>().Items);
            Hero();
            var seasons = ReferenceType.Seasons.GetDatas<DataSeasons>();
            DataSeason summer = seasons.GetById(0), winter = seasons.GetById(1);
            Assert.Same(summer, seasons.Current);
            Assert.True(summer.Available(Payer));
            Assert.False(winter.Available(Payer));
            seasons.TrySetCurrent(1);
            Assert.False(winter.Current);
            ReferenceType.Purchases.GetData<DataPurchase>("hero.seasons.winter").Final(Payer, "t1");
            Assert.True(winter.Available(Payer));
            seasons.TrySetCurrent(1);
            Assert.True(winter.Current && !summer.Current);
            seasons.Current = winter;
            Assert.Same(winter, seasons.Current);
            Assert.False(summer.Current);
        }
    
        [Fact]
        public void RentSkins()
        {
            Hero();
            Open(Page.SkinOffer, Page.Settings);
            Transform offers = Host.Find("UIMain/WindowRentSkins(Clone)/Offers").transform;
            Assert.Equal(3, offers.childCount);
            var icons = offers.Cast<Transform>().Select(o => o.Find("Icon").GetComponent<Image>().sprite.name).OrderBy(n => n);
            Assert.Equal(new[] { "ironman", "knight", "ninja" }, icons);
            Listener ui = Listener.On(StaticType.UI);
            Play.Do("click UIMain/WindowRentSkins(Clone)/Offers/ItemSkinOffer(Clone)/Apply");
            Play.Do("wait 0.5");
            Assert.Contains(Message.RentSkin, ui.Heard);
            Assert.Equal(Page.Settings, StaticType.UI.Instance<IUI>().CurrentPage);
            // Fewer than three unbought heroes: each is offered once.
            HeroUnit("units.knight").Bought = HeroUnit("units.ninja").Bought = true;
            Open(Page.SkinOffer, Page.Settings);
            Assert.Equal(new[] { "ironman" }, offers.Cast<Transform>().Select(o => o.Find("Icon").GetComponent<Image>().sprite.name));
        }
    }
}
