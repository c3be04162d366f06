using System.Linq;
using CyreLor;
using CyreLor.BOTS;
using CyreLor.WEAPONS;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ShooterCombatTests
    {
        /// <summary>
        /// The shooter started, its loading screen passed, and the player gone to battle from the
        /// base page: the soldier at the start point with the default pistol, facing the target.
        /// </summary>
        private static IUnitController Battle()
        {
            Play.Start("shooter");
            Play.Do("wait 1");
            Play.Agree();
            Play.Do("click UIMain/PanelMain(Clone)/ToBattle");
            Play.Do("wait 1");
            return StaticType.GameManager.Instance<IGameManager>().Current;
        }

        private static HitPointsSystem Target(IUnitController player) =>
            Object.FindObjectsOfType<HitPointsSystem>().First(hp => hp.transform != player.Transform && hp.GetComponent<SimpleController>() != null);

        /// <summary>
        /// A bot as the units loader builds one (soldier 1, AI on, a random patrol way) at a point.
        /// </summary>
        private static AI Bot(Vector3 position)
        {
            GameObject bot = StaticType.UnitsLoader.Instance<UnitsLoader>().Create(1, true, true);
            bot.transform.position = position;
            Host.Frame();
            return (AI)bot.GetComponent<IUnitController>().AI;
        }

        private static string Hud(string row) => Play.Do("show UIMain/PanelBattle(Clone)/" + row);

        /// <summary>The shooter started, the player signed in and opened a page of the base menu.</summary>
        private static void SignedIn(string page)
        {
            Play.Start("shooter");
            Play.Do("wait 1");
            Play.Agree();
            Play.Do("click UIMain/PanelMain(Clone)/Login");
            Play.Do("click UIMain/WindowLogin(Clone)/Login");
            Play.Do("type Tester");
            Play.Do("click UIMain/WindowLogin(Clone)/Password");
            Play.Do("type secret");
            Play.Do("click UIMain/WindowLogin(Clone)/SignIn");
            Play.Do("click UIMain/PanelMain(Clone)/" + page);
        }

        [Fact]
        public void SoldierLoadAndBattleEntry()
        {
            IUnitController player = Battle();
            GameObject unit = player.Transform.gameObject;
            Assert.Equal(new Vector3(0, 0, -20), unit.transform.position);
            Assert.Equal("Player", LayerMask.LayerToName(unit.layer));
            Assert.Equal(75, unit.GetComponent<Rigidbody>().mass);
            Assert.Equal(1.9f, unit.GetComponent<CapsuleCollider>().height);
            Assert.True(unit.transform.Find("Head").GetComponent<SphereCollider>().isTrigger);
            Clamper speed = player.SettingsContainer.GetSetting(SettingName.Speed);
            Assert.Equal((1f, 4.2f, 6f), (speed.min, speed.current, speed.Max));
            Assert.Equal(100, player.SettingsContainer.GetSetting(SettingName.HP).current);
            Assert.Equal("Weapon_DesertEagle_Name", ((Component)player.WeaponSwitcher.CurrentWeapon).name);
            Assert.IsType<ThirdPersonCamera>(StaticType.MainCamera.Instance<IMainCamera>());
            Assert.Contains("Cage", Hud(""));
        }

        [Fact]
        public void FireAndAmmo()
        {
            IUnitController player = Battle();
            Settings weapon = player.WeaponSwitcher.CurrentWeapon.SettingsContainer.GetSettings();
            Play.Do("key Fire1");
            Play.Do("key Fire1");
            Assert.Equal(6, weapon[SettingName.Cage].current);
            Play.Do("wait 0.5");
            Play.Do("key Fire1");
            Assert.Equal(5, weapon[SettingName.Cage].current);
            Play.Do("key Reload");
            Play.Do("wait 1.1");
            Assert.Equal((7f, 40f), (weapon[SettingName.Cage].current, weapon[SettingName.Ammunition].current));
            Assert.Contains("\"40\"", Hud("Cage"));
            for (int i = 0; i < 7; i++)
            {
                Play.Do("key Fire1");
                Play.Do("wait 0.5");
            }
            Assert.Equal(0, weapon[SettingName.Cage].current);
            Play.Do("wait 0.6");
            Assert.Equal((7f, 33f), (weapon[SettingName.Cage].current, weapon[SettingName.Ammunition].current));
        }

        [Fact]
        public void HitPoints()
        {
            IUnitController player = Battle();
            HitPointsSystem target = Target(player);
            Play.Do("key Fire1");
            Assert.InRange(target.HitPoints.current, 85, 90);
            Assert.Equal(10, target.Dependencies[target.transform.Find("Head").GetComponent<Collider>()].GetMultiplier(target.transform.Find("Head").GetComponent<Collider>()));
            var hp = player.Transform.GetComponent<HitPointsSystem>();
            var settings = new Settings();
            settings[SettingName.Damage] = new Clamper(30, 30);
            hp.Process(-1, player.Transform.GetComponent<CapsuleCollider>(), settings, Vector3.zero, 1);
            Assert.Contains("\"70\"", Hud("HP"));
            hp.HitPoints.current = 0;
            Assert.False(hp.DamageReceive(-1, (int)ColliderType.Body, 10));
            var limbs = new GameObject("Limbs");
            foreach (string part in new[] { "Hand", "Rear", "Left" })
            {
                var child = new GameObject(part);
                child.AddComponent<BoxCollider>();
                child.transform.SetParent(limbs.transform);
            }
            var limbsHp = limbs.AddComponent<HitPointsSystem>();
            limbsHp.Init();
            Assert.Equal(new[] { 0.5f, 2f, 1.5f }, limbsHp.Dependencies.Select(d => d.Value.GetMultiplier(d.Key)));
        }

        [Fact]
        public void DeathAndRespawn()
        {
            IUnitController player = Battle();
            HitPointsSystem target = Target(player);
            // The unit's respawner hears the respawn from its hit points and passes it on.
            var respawned = new System.Collections.Generic.List<bool>();
            target.GetComponent<UnitRespawner>().AddSubscriber(new Listener((message, parameters) => respawned.Add(parameters.Get<bool>(0))));
            for (int i = 0; i < 12 && !target.HitPoints.Minimum; i++)
            {
                Play.Do("key Fire1");
                Play.Do("wait 0.5");
            }
            Assert.Equal("ParallelWorld", LayerMask.LayerToName(target.gameObject.layer));
            Play.Do("wait 7");
            Assert.Equal(100, target.HitPoints.current);
            Assert.Equal("RemotePlayer", LayerMask.LayerToName(target.gameObject.layer));
            Assert.Equal((true, true), (target.gameObject.activeSelf, respawned.Single()));
        }
    
        [Fact]
        public void BotActionFramework()
        {
            Battle();
            AI ai = Bot(new Vector3(-8, 0, 8));
            var behaviour = new AIBehaviour(AIStatus.Aggression);
            AIActionBase[] rests = { new RestAction(1, ai), new RestAction(1, ai), new RestAction(1, ai) };
            (rests[0].priority, rests[1].priority, rests[2].priority) = (2, 3, 2);
            foreach (AIActionBase rest in rests) behaviour.AddAction(rest);
            Assert.Equal(4, rests[2].priority);
            Assert.Same(rests[0], behaviour.PriorityAction);
            Assert.IsType<PatrolAction>(ActionsFactory.CreateAction(AIAction.Patrol, StaticType.Ways.Instance<IWays>().GetByIndex(0), ai, 0, false));
            Assert.IsType<SearchAction>(ActionsFactory.CreateAction(AIAction.Search, 1f, ai, true));
            var attack = new Attack();
            for (int i = 0; i < 50; i++) { attack.Process(); Host.Frame(); }
            Assert.False(attack.Ended);
        }

        [Fact]
        public void BotThinking()
        {
            Battle();
            AI ai = Bot(new Vector3(-8, 0, 8));
            ai.Neutral = true;
            ai.ClearActions();
            ai.AddAction(AIStatus.Calmness, ActionsFactory.CreateFollow(ai.Transform, ai, 0.5f));
            Play.Do("wait 1");
            Assert.IsType<SearchAction>(Prefabs.Get<AIActionBase>(ai, "currentAction"));
        }

        [Fact]
        public void BotMovement()
        {
            Battle();
            AI ai = Bot(new Vector3(-8, 0, 8));
            Assert.False(ai.Follow(new Vector3(-8, 0, 38)));
            Assert.False(ai.Collider.enabled);
            Assert.False(ai.Follow(new Vector3(-8, 0, 13)));
            Assert.Equal(Vector3.zero, Prefabs.Get<Vector3>(ai.PController, "axis"));
            ai.Main = true;
            Assert.True(ai.Follow(new Vector3(-8, 0, 18)));
            ai.ClearActions();
            ai.AddAction(AIStatus.Calmness, ActionsFactory.CreateAction(AIAction.Movement, new Vector3(0, 0, 8), 0.25f, ai));
            Play.Do("wait 12");
            Assert.InRange(Vector3.Distance(ai.Transform.position, new Vector3(0, 0, 8)), 0, 0.25f);
        }

        [Fact]
        public void OwnerChange()
        {
            Battle();
            AI ai = Bot(new Vector3(-8, 3, 8));
            AI owner = Bot(new Vector3(8, 0, 8));
            ai.Owner = owner.PController;
            Assert.Equal((0f, false, 1f), (ai.Transform.position.y, ai.Neutral, owner.PController.SettingsContainer.GetSetting(SettingName.Speed).current));
            ai.Owner = null;
            Assert.Equal((true, 0.25f), (ai.Neutral, ai.PController.SettingsContainer.GetSetting(SettingName.Speed).current));
        }

        [Fact]
        public void Actions()
        {
            Battle();
            AI ai = Bot(new Vector3(-8, 0, 8));
            var rest = new RestAction(3f, ai);
            ai.Neutral = true;
            ai.ClearActions();
            ai.AddAction(AIStatus.Calmness, rest);
            Play.Do("wait 2.8");
            Assert.False(rest.Ended);
            Play.Do("wait 0.4");
            Assert.True(rest.Ended);
            var follow = new FollowAction(ai.Transform, ai, 25f);
            ai.AddAction(AIStatus.Calmness, follow);
            Play.Do("wait 24.5");
            Assert.False(follow.Ended);
            Play.Do("wait 1");
            Assert.True(follow.Ended);
        }

        [Fact]
        public void InspectorAISetup()
        {
            Battle();
            AI ai = Bot(new Vector3(-8, 0, 8));
            Way way = StaticType.Ways.Instance<IWays>().GetByIndex(0);
            float nearest = float.MaxValue;
            for (int i = 0; i < 90; i++)
            {
                Play.Do("wait 0.1");
                nearest = Mathf.Min(nearest, way.Waypoints.Min(point => Vector3.Distance(point.Position, ai.Transform.position)));
            }
            Assert.InRange(nearest, 0, 0.6f);
            IAI empty = new EmptyAI();
            empty.Update();
            Assert.False(empty.Main);
        }

        [Fact]
        public void Navigation()
        {
            Battle();
            var navigation = StaticType.Navigation.Instance<NavigationSystemUNavMesh>();
            AI ai = Bot(new Vector3(-8, 0, 8));
            Assert.Equal(new[] { Vector3.zero, Vector3.one }, navigation.GetWay(Vector3.zero, Vector3.one, ai));
            Assert.Equal(1, navigation.GetWayNonAlloc(Vector3.zero, Vector3.one, ai, new Vector3[1]));
            Assert.Equal(Vector3.one, navigation.GetPoint(Vector3.one));
        }

        [Fact]
        public void Ways()
        {
            Battle();
            IWays ways = StaticType.Ways.Instance<IWays>();
            Way way = ways.GetRandom();
            Assert.Same(way, ways.GetByIndex(0));
            Assert.Null(ways.GetByIndex(1));
            Assert.Equal(new[] { 0, 1 }, way.Waypoints.Select(point => point.Index));
            Assert.Equal(1, way.GetNearIndex(new Vector3(9, 0, 9)));
        }
    
        private static Animator Animator(IUnitController unit) => unit.Transform.GetComponent<Animator>();

        [Fact]
        public void AnimationRouting()
        {
            IUnitController player = Battle();
            Play.Do("axis Vertical 1");
            Play.Do("wait 0.1");
            Assert.Equal((2f, 1f), (Animator(player).GetFloat("Speed"), Animator(player).GetFloat("Vertical")));
            player.Transform.GetComponent<HitPointsSystem>().Die(-1, (int)ColliderType.Body);
            Assert.InRange(Animator(player).GetFloat("Death"), 0, 4);
            player.Transform.GetComponent<AnimatorSystemBase>().Reaction(Message.Respawn);
            Assert.Equal(-1, Animator(player).GetFloat("Death"));
            // Switched to the Animset Pro logic in play, the soldier's animator takes its parameters; a hit raises IsHit1 for 0.2 s.
            player.Transform.GetComponent<AnimatorSystemBase>().LogicType = AnimatorLogicType.RifleAnimsetPro;
            Play.Do("wait 0.1");
            Assert.Equal(2f, Animator(player).GetFloat("InputMagnitude"));
            player.Transform.GetComponent<AnimatorHandler>().Reaction(Message.Hit);
            Assert.True(Animator(player).GetBool("IsHit1"));
            Play.Do("wait 0.3");
            Assert.False(Animator(player).GetBool("IsHit1"));
        }

        [Fact]
        public void RigParameters()
        {
            Battle();
            AnimatorSystemBase Rig(AnimatorLogicType type, Vector3 direction, float speed)
            {
                var go = new GameObject(type.ToString());
                go.AddComponent<SkinnedMeshRenderer>();
                var animation = go.AddComponent<Animation>();
                Prefabs.Fill(animation, "{\"m_Animations\": [\"walk\", \"run\", \"idle\"]}");
                go.AddComponent<Animator>();
                var system = go.AddComponent<AnimatorSystemBase>();
                Prefabs.Set(system, "animation", animation);
                system.LogicType = type;
                Host.Frame();
                system.Move(direction, speed);
                return system;
            }
            Animator pro = Rig(AnimatorLogicType.RifleAnimsetPro, Vector3.right, 0.05f).Animator;
            Assert.Equal((0.05f, 1f, true), (pro.GetFloat("InputMagnitude"), pro.GetFloat("Horizontal"), pro.GetBool("IsStopRU")));
            Assert.True(Rig(AnimatorLogicType.ToonSoldiers, new Vector3(1, 0, -1), 2).Animator.GetFloat("Horizontal") < 0);
            Assert.Equal(3, Rig(AnimatorLogicType.SimplePack, Vector3.forward, 3).Animator.GetFloat("Speed_f"));
            Assert.True(Rig(AnimatorLogicType.Animation, Vector3.forward, 0.3f).GetComponent<Animation>()["walk"].enabled);
        }

        [Fact]
        public void HitPointAnimator()
        {
            Battle();
            // Turned to the map's tank, the player shoots it dead: its animator hears that from its hit points.
            var tank = Host.Find("Map/Tank").GetComponent<HitPointsSystem>();
            Play.Do("axis Mouse_X -1");
            Play.Do("wait 0.6");
            Play.Do("axis Mouse_X 0");
            for (int i = 0; i < 14 && !tank.HitPoints.Minimum; i++)
            {
                Play.Do("key Fire1");
                Play.Do("wait 0.5");
            }
            // A bot as the units loader builds one has the simple animator.
            GameObject bot = Bot(new Vector3(0, 0, 8)).GameObject;
            bot.GetComponent<HitPointsSystem>().Die(-1, (int)ColliderType.Body);
            Assert.Equal((true, false), (tank.GetComponent<Animator>().GetBool("IsDead"), tank.GetComponent<Animator>().GetBool("Dead")));
            Assert.True(bot.GetComponent<Animator>().GetBool("Dead"));
        }

        [Fact]
        public void WeaponClassAndHandsAnimator()
        {
            // The player sets the M4 in the shop: the hands in the shop's model take its class.
            SignedIn("Shop");
            Play.Do("click UIMain/WindowShop(Clone)/Items/M4");
            Play.Do("click UIMain/WindowShop(Clone)/Set");
            Play.Do("wait 0.1");
            Assert.Equal((int)WeaponClass.AssaultRifle, Host.Find("UIMain/WindowShop(Clone)/Model/HandsMilitary(Clone)").GetComponent<Animator>().GetInteger("WeaponClass"));
            // In battle the pistol's hands show while it is held ready, play the shot and hide a second later.
            Play.Do("click UIMain/WindowShop(Clone)/Return");
            Play.Do("click UIMain/PanelMain(Clone)/ToBattle");
            Play.Do("wait 1");
            GameObject hands = StaticType.GameManager.Instance<IGameManager>().Current.Transform.Find("WeaponPoint/Weapon_DesertEagle_Name/Hands").gameObject;
            Assert.False(hands.activeSelf);
            Play.Do("hold Fire1");
            Play.Do("wait 0.6");
            Play.Do("release Fire1");
            Assert.Equal((true, 1), (hands.activeSelf, hands.GetComponent<Animator>().GetInteger("State")));
            Play.Do("key Fire1");
            Assert.Equal(2, hands.GetComponent<Animator>().GetInteger("State"));
            Play.Do("wait 0.55");
            Assert.Equal((true, 0), (hands.activeSelf, hands.GetComponent<Animator>().GetInteger("State")));
            Play.Do("wait 0.5");
            Assert.False(hands.activeSelf);
        }

        [Fact]
        public void InputToAnimation()
        {
            IUnitController player = Battle();
            Play.Do("key Tab");
            Play.Do("key Sit");
            Assert.Equal((1, true), (Animator(player).GetInteger("State"), Animator(player).GetBool("Crouch")));
            Play.Do("key Tab");
            Assert.Equal(0, Animator(player).GetInteger("State"));
            // The map's dummy takes the same keys straight: crouched while Sit is held, Use climbs.
            var dummy = Host.Find("Map/Dummy").GetComponent<Animator>();
            Play.Do("hold Sit");
            Assert.True(dummy.GetBool("Crouch"));
            Play.Do("release Sit");
            Assert.False(dummy.GetBool("Crouch"));
            Play.Do("key Use");
            Assert.True(dummy.GetBool("Climb"));
        }

        [Fact]
        public void MovementOutputAndJump()
        {
            IUnitController player = Battle();
            // Turned to the spikes, sprinting at them, the soldier jumps over them and lands beyond.
            Play.Do("axis Mouse_X 1");
            Play.Do("wait 1.8");
            Play.Do("axis Mouse_X 0");
            float sprintSpeed = -1;
            player.Transform.GetComponent<SimpleController>().AddSubscriber(new Listener((message, parameters) => { if (message == Message.SpeedChanged && parameters.Get<SpeedState>(0) == SpeedState.Sprint) sprintSpeed = parameters.Get<float>(0); }));
            Play.Do("hold Sprint");
            Play.Do("axis Vertical 1");
            Play.Do("wait 1");
            // The sprint is announced with its own speed, the Speed setting's Max.
            Assert.Equal(player.SettingsContainer.GetSetting(SettingName.Speed).Max, sprintSpeed);
            Play.Do("key Jump");
            var airStates = new System.Collections.Generic.List<int> { 0 };
            float top = 0;
            for (int i = 0; i < 50; i++)
            {
                Play.Do("wait 0.02");
                top = Mathf.Max(top, player.Transform.position.y);
                if (Animator(player).GetInteger("AirState") != airStates.Last()) airStates.Add(Animator(player).GetInteger("AirState"));
            }
            Assert.Equal(new[] { 0, 1, 2, -1 }, airStates);
            Assert.InRange(top, 1.5f, 1.7f);
            Assert.InRange(player.Transform.position.y, 0, 0.2f);
            Assert.InRange(player.Transform.position.x, 9, 13);
            Assert.False(player.SettingsContainer.GetSetting(SettingName.HP).Minimum);
            // Held so that it cannot rise, the soldier's next jump ends instead of pushing up for ever.
            player.Transform.GetComponent<Rigidbody>().constraints |= RigidbodyConstraints.FreezePositionY;
            Play.Do("key Jump");
            Play.Do("wait 0.5");
            Assert.Equal(-1, Animator(player).GetInteger("AirState"));
        }

        [Fact]
        public void InputService()
        {
            Battle();
            var heard = new System.Collections.Generic.List<string>();
            StaticType.Input.AddSubscriber(new Listener((message, parameters) =>
            {
                if (message == Message.Button) heard.Add(parameters.Get<ButtonKey>(0) + " " + parameters.Get<ButtonMode>(0));
                if (message == Message.Axis && parameters.Get<Axis>(0) == Axis.Mouse_X) heard.Add("look " + parameters.Get<float>(0));
                if (message == Message.Aiming) heard.Add("aim");
            }));
            Play.Do("hold Reload");
            Play.Do("release Reload");
            Assert.Equal(new[] { "Reload Down", "Reload Press", "Reload Up" }, heard.Where(h => h.StartsWith("Reload")));
            StaticType.Input.Instance<InputController>().ButtonDown(2);
            Assert.Equal("Reload Down", heard.Last(h => h.StartsWith("Reload")));
            heard.Clear();
            Play.Do("axis Mouse_X 1");
            Play.Do("wait 1");
            float[] look = heard.Where(h => h.StartsWith("look")).Select(h => float.Parse(h.Substring(5), System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            Assert.InRange(look[0], 0.01f, 0.9f);
            Assert.Equal(1, look.Last(), 3);
            Assert.Contains("aim", heard);
            // A held left button is a finger that follows the mouse; its move steers the map's tank.
            Play.Do("hold Mouse0");
            Play.Do("wait 0.1");
            Assert.Equal(new Vector3(10, 0, 0), Prefabs.Get<Vector3>(Host.Find("Map/Tank").GetComponent<TopDownCar>(), "axis"));
        }

        [Fact]
        public void PlayerController()
        {
            Battle();
            var unit = new GameObject("Unit");
            unit.AddComponent<Rigidbody>();
            unit.AddComponent<SingleSync>();
            unit.AddComponent<SimpleNetPlayer>();
            var controller = unit.AddComponent<PController>();
            Host.Frame();
            controller.Reaction(Message.Axis, new System.Collections.Generic.Dictionary<int, float> { [0] = 0.5f, [1] = 1 });
            Assert.Equal(new Vector3(0.5f, 0, 1), Prefabs.Get<Vector3>(controller, "axis"));
            controller.CanStop = false;
            controller.Reaction(Message.Axis, new System.Collections.Generic.Dictionary<int, float>());
            Assert.Equal(new Vector3(0.5f, 0, 1), Prefabs.Get<Vector3>(controller, "axis"));
            controller.Reaction(Message.Aiming, new Vector3(10, 0, 8));
            Assert.InRange(controller.Transform.eulerAngles.y, 1, 10);
            controller.SetControlled(true);
            Assert.Same(controller, StaticType.GameManager.Instance<IGameManager>().Current);
            Assert.Contains(controller, StaticType.Input.Instance().Subscribers);
            controller.Reaction(Message.Destroy);
            Assert.DoesNotContain(controller, StaticType.Input.Instance().Subscribers);
        }

        [Fact]
        public void WalkerFirstPersonAndCarControllers()
        {
            IUnitController player = Battle();
            Play.Do("key Walk");
            Play.Do("axis Vertical -1");
            Play.Do("wait 1");
            Assert.InRange(player.Transform.position.z, -20.9f, -20.7f);
            Play.Do("key Walk");
            Play.Do("axis Vertical 1");
            Play.Do("hold Sprint");
            Vector3 start = player.Transform.position;
            Play.Do("wait 1");
            Assert.InRange(player.Transform.position.z - start.z, 5.8f, 6.1f);
            var bot = (FPController)Bot(new Vector3(0, 0, 8)).PController;
            bot.Reaction(Message.Button, ButtonKey.Sit, ButtonMode.Down);
            Assert.Equal(1, bot.GetComponent<CharacterController>().height);
            TopDownCar Car(bool tank)
            {
                var car = new GameObject("Car");
                car.AddComponent<Rigidbody>();
                Prefabs.Fill(car.AddComponent<SettingsContainer>(), "{\"settings\": {\"list\": [{\"settingName\": \"Speed\", \"value\": {\"max\": 10, \"current\": 10}}, {\"settingName\": \"AngularSpeed\", \"value\": {\"max\": 60, \"current\": 60}}]}}");
                var drive = car.AddComponent<TopDownCar>();
                drive.Init(tank);
                drive.SetAxis(1, 1);
                Play.Do("wait 0.02");
                return drive;
            }
            Assert.InRange(Car(false).Rigidbody.velocity.magnitude, 0.12f, 0.14f);
            // Dragged by a finger to its right, the map's tank turns there in place.
            Transform tank = Host.Find("Map/Tank").transform;
            Play.Do("hold Mouse0");
            Play.Do("axis Mouse_X 2");
            Play.Do("wait 1");
            Assert.Equal((new Vector3(-12, 0, 0), true), (tank.position, tank.eulerAngles.y > 50));
        }

        [Fact]
        public void CrouchHitboxAndFootsteps()
        {
            IUnitController player = Battle();
            // The map's dummy crouches its capsule while Sit is held; the soldier counts steps by the way walked.
            var capsule = Host.Find("Map/Dummy").GetComponent<CapsuleCollider>();
            Play.Do("hold Sit");
            Assert.Equal((0.9f, 0.45f), (capsule.height, capsule.center.y));
            Play.Do("release Sit");
            Assert.Equal((1.8f, 0.9f), (capsule.height, capsule.center.y));
            var steps = player.Transform.GetComponent<StepController>();
            Play.Do("axis Vertical 1");
            Play.Do("wait 0.5");
            Assert.InRange(Prefabs.Get<Clamper>(steps, "stepDistance").current, 0.1f, 0.25f);
        }

        [Fact]
        public void GameplayAndMenuCameras()
        {
            Play.Start("shooter");
            Play.Do("wait 1");
            Play.Agree();
            var menu = Host.Find("Battle/MenuCamera").GetComponent<CameraInBase>();
            Assert.Same(menu, StaticType.MainCamera.Instance<IMainCamera>());
            float yaw = menu.transform.eulerAngles.y;
            Play.Do("wait 1");
            Assert.Equal(3, menu.transform.eulerAngles.y - yaw, 1);
            Play.Do("hold Mouse0");
            Play.Do("axis Mouse_X 0.5");
            yaw = menu.transform.eulerAngles.y;
            Play.Do("wait 0.5");
            Assert.Equal(26.5f, menu.transform.eulerAngles.y - yaw, 0);
            Play.Do("axis Mouse_Scroll 1");
            Play.Do("wait 1");
            Assert.InRange(menu.Camera.fieldOfView, 62.5f, 63.5f);
            StaticType.UI.Reaction(Message.RequestPage, Page.Shop);
            Assert.False(menu.gameObject.activeSelf);
            new GameObject("Crate").AddComponent<BoxCollider>().transform.position = new Vector3(4, 1, 0);
            var gameplay = new GameObject("Gameplay").AddComponent<CameraBehaviour>();
            new GameObject("Lens").AddComponent<Camera>().transform.SetParent(gameplay.transform);
            gameplay.InitComponents();
            gameplay.transform.position = new Vector3(0, 1, 0);
            gameplay.transform.eulerAngles = new Vector3(0, 90, 0);
            Assert.Equal(0, Vector3.Distance(new Vector3(3.5f, 1, 0), gameplay.PointFromCamera), 3);
            gameplay.transform.eulerAngles = new Vector3(-90, 0, 0);
            Assert.Equal(Vector3.zero, gameplay.PointFromCamera);
        }

        [Fact]
        public void SpectatorCameras()
        {
            Battle();
            var switcher = Host.Find("Battle/CameraSwitcher").GetComponent<CameraSwitcher>();
            var tower = Host.Find("Map/Tower").GetComponent<SimpleCamera>();
            // Hidden since the battle level loaded, until the player dies.
            Assert.False(switcher.gameObject.activeSelf);
            switcher.Reaction(Message.Destroy);
            Assert.True(switcher.gameObject.activeSelf);
            Assert.False(tower.GetComponent<Camera>().enabled);
            // From the player's camera, the last one, past the menu camera to the tower.
            Play.Do("key SwitchCamera");
            Play.Do("key SwitchCamera");
            Assert.True(tower.GetComponent<Camera>().enabled);
            switcher.Reaction(Message.Respawn);
            Assert.False(switcher.gameObject.activeSelf);
            Assert.True(((Component)StaticType.MainCamera.Instance<IMainCamera>()).gameObject.activeSelf);
        }

        [Fact]
        public void ThirdPersonCamera()
        {
            IUnitController player = Battle();
            var camera = (ThirdPersonCamera)StaticType.MainCamera.Instance<IMainCamera>();
            Assert.Equal(player.Transform.Find("CameraPoint").position, camera.transform.position);
            HitPointsSystem target = Target(player);
            Assert.Equal(-0.5f, camera.PointFromCamera.z, 1);
            Play.Do("axis Mouse_X 1");
            Play.Do("wait 0.5");
            Play.Do("axis Mouse_X 0");
            Assert.InRange(camera.transform.Find("Yaw").localEulerAngles.y, 10, 40);
            Play.Do("axis Vertical 1");
            Play.Do("wait 1");
            Assert.Equal(player.Transform.Find("CameraPoint").position, camera.transform.position);
        }

        [Fact]
        public void TopDownCamera()
        {
            IUnitController player = Battle();
            var rig = new GameObject("TopDown");
            var pitch = new GameObject("Pitch");
            pitch.transform.SetParent(rig.transform);
            new GameObject("Lens").AddComponent<Camera>().transform.SetParent(pitch.transform);
            var camera = rig.AddComponent<TopDownCamera>();
            camera.InitComponents();
            Host.Frame();
            Assert.True(camera.Camera.orthographic);
            Assert.Equal(135, rig.transform.eulerAngles.y, 1);
            camera.Reaction(Message.SwitchCamera);
            Assert.Equal(0, rig.transform.eulerAngles.y, 1);
            camera.Reaction(Message.SwitchCamera);
            Assert.Equal(135, rig.transform.eulerAngles.y, 1);
            camera.Reaction(Message.Axis, new System.Collections.Generic.Dictionary<int, float> { [1] = 1 });
            Play.Do("wait 3");
            Vector3 lead = player.Transform.position + Quaternion.Euler(0, 135, 0) * Vector3.forward * 2.5f;
            Assert.Equal(0, Vector3.Distance(lead, rig.transform.position), 1);
            var percent = new System.Collections.Generic.List<bool>();
            camera.AddSubscriber(new Listener((message, parameters) => { if (message == Message.ZoomPercent) percent.Add(parameters.Get<bool>(0)); }));
            camera.Reaction(Message.Zoom, 0.8f);
            camera.Reaction(Message.Zoom, 0.9f);
            camera.Reaction(Message.Zoom, 0.2f);
            Play.Do("wait 5");
            Assert.Equal(new[] { true, false }, percent);
            Assert.Equal(14, camera.Camera.orthographicSize, 1);
        }

        [Fact]
        public void RecoilCurve()
        {
            IUnitController player = Battle();
            var recoil = new Recoil();
            recoil.Start((MonoBehaviour)player.Transform.GetComponent<SimpleController>(), 5);
            Play.Do("wait 0.18");
            Assert.InRange(recoil.Value, 4.5f, 5);
            Play.Do("wait 0.3");
            Assert.InRange(recoil.Value, 1, 3);
            Play.Do("wait 0.3");
            Assert.Equal(0, recoil.Value);
        }

        private static WeaponBehavior Weapon(WeaponType type, Vector3 position, Transform point = null)
        {
            var go = new GameObject(type + "Weapon");
            go.transform.position = position;
            new GameObject("use_point").transform.SetParent(go.transform, false);
            go.AddComponent<WeaponInitializer>().Init(type, HitType.None);
            Host.Frame();
            return go.GetComponent<WeaponBehavior>();
        }

        /// <summary>
        /// The player walks along an axis ("Vertical -1") for some seconds and stops.
        /// </summary>
        private static void Walk(string axis, float seconds)
        {
            Play.Do("axis " + axis);
            Play.Do("wait " + seconds);
            Play.Do("axis " + axis.Split(' ')[0] + " 0");
        }

        /// <summary>
        /// The player walks back along the map's row of weapons, taking each one reached (turret
        /// spawner 0.7 s, knife 1.9 s, rocket launcher 3.1 s, grenade launcher 4.3 s), and returns
        /// to the start with the last one in the hands.
        /// </summary>
        private static WeaponBehavior Take(float seconds)
        {
            Walk("Vertical -1", seconds);
            Walk("Vertical 1", seconds * 0.8f);
            return (WeaponBehavior)StaticType.GameManager.Instance<IGameManager>().Current.WeaponSwitcher.CurrentWeapon;
        }

        [Fact]
        public void BuildAWeapon()
        {
            IUnitController player = Battle();
            Assert.Equal(80, player.WeaponSwitcher.CurrentWeapon.SettingsContainer.GetSetting(SettingName.Scope).current);
            WeaponBehavior weapon = Weapon(WeaponType.Melee, Vector3.zero);
            Settings settings = weapon.SettingsContainer.GetSettings();
            Assert.Equal(new[] { 100f, 120f, 15f, 1f, 7f, 42f },
                new[] { SettingName.Scope, SettingName.RPM, SettingName.Damage, SettingName.Cooldown, SettingName.Cage, SettingName.Ammunition }.Select(name => settings[name].Max));
            Assert.Equal(10, settings[SettingName.Damage].min);
            Assert.Equal(BuffInteractorType.Weapon, weapon.GetComponent<BuffInteractor>().Type);
            Assert.NotNull(weapon.GetComponent<EffectSettings>());
        }

        [Fact]
        public void SpreadAndShotFeedback()
        {
            IUnitController player = Battle();
            var heard = new System.Collections.Generic.List<object>();
            var weapon = (WeaponBehavior)player.WeaponSwitcher.CurrentWeapon;
            weapon.AddSubscriber(new Listener((message, parameters) => heard.Add(message)));
            weapon.AddSubscriberToWeapon(new Listener((message, parameters) => { if (message == Message.Hit) heard.Add(parameters.Get<Vector3>(0)); }));
            StaticType.UI.AddSubscriber(new Listener((message, parameters) => { if (message == Message.ParameterChanged) heard.Add(parameters.Get<float>(0)); }));
            weapon.SettingsContainer.GetSetting(SettingName.RPM).current = 600;
            player.Transform.position = new Vector3(0, 0, -3);
            Play.Do("wait 0.1");
            Play.Do("key Fire1");
            Play.Do("wait 0.12");
            Play.Do("key Fire1");
            Assert.Equal(new[] { Message.EffectRequest, Message.WeaponUsed }, heard.OfType<Message>().Take(2));
            Assert.Contains(6f, heard);
            Vector3[] hits = heard.OfType<Vector3>().ToArray();
            Assert.Equal(StaticType.MainCamera.Instance<IMainCamera>().PointFromCamera, hits[0]);
            Assert.InRange(Vector3.Distance(hits[0], hits[1]), 0.001f, 0.1f);
        }

        [Fact]
        public void AutoShot()
        {
            IUnitController player = Battle();
            // Auto-shot fires only at the RemotePlayer layer, which the target takes once it has
            // respawned.
            Target(player).gameObject.SetLayer(LayerMask.NameToLayer("RemotePlayer"));
            Settings launcher = Take(3.1f).SettingsContainer.GetSettings();
            // The zoom that the first-person camera sends on Fire2 reaches the weapon in the hands.
            StaticType.UI.Event(Message.Zoom, true);
            Play.Do("wait 0.9");
            Assert.Equal(4, launcher[SettingName.Cage].current);
            Play.Do("wait 0.2");
            Assert.Equal(3, launcher[SettingName.Cage].current);
        }

        [Fact]
        public void HitDelivery()
        {
            IUnitController player = Battle();
            HitPointsSystem target = Target(player);
            Assert.Equal(2, Take(1.9f).SettingsContainer.GetSetting(SettingName.Scope).current);
            Walk("Vertical 1", 5);
            Play.Do("key Fire1");
            // The knife reaches the body and the head (every sphere collider is a head, × 10).
            Assert.True(target.HitPoints.Minimum);
        }

        [Fact]
        public void TurretPlacementAndBeam()
        {
            Battle();
            WeaponBehavior spawner = Take(0.7f);
            GameObject beam = spawner.transform.Find("Beam").gameObject, fire = spawner.transform.Find("Fire").gameObject;
            // The weapon hands its keys on: the beam shows while its Fire is held, the firing
            // object while RightHandFire is.
            Play.Do("hold Fire");
            Play.Do("hold RightHandFire");
            Play.Do("wait 0.1");
            Assert.True(beam.activeSelf && fire.activeSelf);
            Assert.Equal(19.1f, Prefabs.Get<Vector3[]>(beam.GetComponent<LineRenderer>(), "m_Positions")[1].z, 1);
            Play.Do("release RightHandFire");
            Play.Do("release Fire");
            Play.Do("wait 0.1");
            Assert.False(beam.activeSelf || fire.activeSelf);
            Transform hologram = Host.Find("TurretHologram(Clone)").transform;
            Assert.Equal((false, hologram.position), (hologram.gameObject.activeSelf, Host.Find("TurretWeapon(Clone)").transform.position));
            Assert.Equal(-0.5f, hologram.position.z, 1);
        }

        [Fact]
        public void Projectiles()
        {
            Battle();
            Assert.Null(Shells.Instance.Create(7, 0, Vector3.zero, Quaternion.identity, null, Vector3.zero, null, new Settings(), 1));
            Take(3.1f);
            Play.Do("key Fire1");
            ShellBehavior rocket = Object.FindObjectOfType<ShellBehavior>();
            Assert.Equal(ShellType.Missile, rocket.Type);
            Play.Do("wait 3");
            Assert.True(rocket == null);
            Assert.NotNull(Object.FindObjectOfType<ParticleSystem>());
            // The grenade launcher's aim line shows the arc while Fire1 is held and hides at the throw.
            WeaponBehavior launcher = Take(4.3f);
            Play.Do("hold Fire1");
            Play.Do("wait 0.1");
            LineRenderer arc = launcher.GetComponentInChildren<LineRenderer>();
            Assert.Equal((12, true), (arc.positionCount, arc.enabled));
            Play.Do("release Fire1");
            Play.Do("wait 0.1");
            ShellBehavior grenade = Object.FindObjectOfType<ShellBehavior>();
            Assert.Equal((false, ShellType.Grenade), (arc.enabled, grenade.Type));
            Play.Do("wait 1.8");
            Assert.InRange(grenade.transform.position.y, 7, 8);
            Play.Do("wait 1.3");
            Assert.True(grenade == null);
        }

        [Fact]
        public void BallisticAim()
        {
            Battle();
            Vector3[] points = BallisticAiming.GetBallisticTarget(Vector3.zero, Vector3.forward, Vector3.zero, new Vector3(0, 0, 100), 40, 1.2f, 0.1f, 12, new Vector3[12]);
            Assert.Equal(40, points[11].z, 1);
            Assert.Equal(0, points[11].y, 1);
            float speed = Mathf.Sqrt(9.8f * 40);
            Assert.Equal(19.8f, speed, 1);
            Assert.Equal(Mathf.PI / 4, BallisticAiming.GetAngle(40, 0, speed, 0.1f, 1.2f), 2);
            Assert.Equal(75 * Mathf.Deg2Rad, BallisticAiming.GetAngle(20, 0, speed, 0.1f, 1.4f), 2);
            Assert.Equal(15 * Mathf.Deg2Rad, BallisticAiming.GetAngle(20, 0, speed, 0.1f, 1.2f), 2);
            Assert.Equal(0.6f, BallisticAiming.GetAngle(1, 0, speed, 0.6f, 0.7f), 3);
        }

        [Fact]
        public void TurretAiming()
        {
            Battle();
            Take(0.7f);
            // Placed in front of the map's tank, the turret's controller finds it among the game
            // manager's units; the gun turns to it and its weapon takes it as the target.
            Walk("Horizontal -1", 2.8f);
            Play.Do("key Fire");
            Play.Do("wait 0.5");
            Transform turret = Host.Find("TurretWeapon(Clone)").transform, gun = turret.Find("Main Turret"), tank = Host.Find("Map/Tank").transform;
            var aim = gun.GetComponent<AimingSystemAuto>();
            Assert.InRange(gun.eulerAngles.y - Quaternion.LookRotation(tank.position - turret.position).eulerAngles.y, -1, 1);
            Assert.Equal(tank, Prefabs.Get<Transform>(Prefabs.Get<object>(gun.GetComponent<WeaponBehavior>(), "weapon"), "target"));
            Walk("Horizontal 1", 2.8f);
            Take(1.9f);
            Walk("Horizontal -1", 2.8f);
            Walk("Vertical 1", 3.8f);
            Play.Do("key Fire1");
            Play.Do("wait 1");
            Play.Do("key Fire1");
            Assert.Equal((300f, "Parallel", false), (gun.GetComponent<Rigidbody>().mass, LayerMask.LayerToName(gun.gameObject.layer), aim.enabled));
            Play.Do("wait 7.1");
            Assert.Equal((turret, "Unit_Ally", true), (gun.parent, LayerMask.LayerToName(gun.gameObject.layer), aim.enabled));
            Transform launcher = Host.Find("Map/Weapons/GrenadeLauncher/use_point").transform;
            Play.Do("axis Mouse_X 1");
            Play.Do("wait 1");
            Assert.Equal(0, Vector3.Distance(Vector3.left, launcher.forward), 1);
        }

        [Fact]
        public void WeaponModelsAndSync()
        {
            IUnitController player = Battle();
            IWeaponEntity pistol = StaticType.Entities.Instance<IEntitiesContainer>().GetWeaponByID(1);
            var hands = new GameObject("Hands");
            var point = new GameObject("RiflePoint").AddComponent<WeaponPoint>();
            point.WeaponClass = WeaponClass.AssaultRifle;
            point.transform.SetParent(hands.transform);
            var switcher = hands.AddComponent<WeaponModelSwitcher>();
            switcher.Message = Message.WeaponChase;
            switcher.Path = "Models/Weapons";
            Host.Frame();
            switcher.Reaction(Message.WeaponChase, pistol);
            switcher.Reaction(Message.WeaponChase, pistol);
            Assert.Single(point.GetComponentsInChildren<ModelWeapon>());
            var sync = Target(player).gameObject.AddComponent<WeaponSync>();
            Prefabs.Set(sync, "weaponPoint", Target(player).GetComponentInChildren<WeaponPoint>());
            var heard = new System.Collections.Generic.List<Message>();
            sync.AddSubscriber(new Listener((message, parameters) => heard.Add(message)));
            sync.SetWeaponId(1);
            sync.SetWeaponId(1);
            sync.Attack();
            Assert.Equal(new[] { Message.ModelInstantiated, Message.EffectRequest, Message.SoundRequest }, heard);
            var settings = new WeaponSettings("Weapon_DesertEagle_Name");
            settings.Load(new System.Collections.Generic.Dictionary<string, object> { ["id"] = 3, ["weaponClass"] = "Melee",
                ["settings"] = new object[] { new System.Collections.Generic.Dictionary<string, object> { ["settingName"] = 7L, ["value"] = new System.Collections.Generic.Dictionary<string, object> { ["min"] = 5.0, ["current"] = 5.0, ["max"] = 5.0 } } } });
            Assert.Equal((3, WeaponClass.Melee, 5f), (settings.Id, settings.WeaponClass, settings.Settings[SettingName.Damage].current));
        }

        [Fact]
        public void DamageProcessors()
        {
            IUnitController player = Battle();
            HitPointsSystem target = Target(player);
            Collider head = target.transform.Find("Head").GetComponent<Collider>();
            var settings = new Settings();
            settings[SettingName.Damage] = new Clamper(30, 30);
            target.Process(-1, head, settings, Vector3.zero, 1);
            Assert.Equal(-200, target.HitPoints.current);
            target.HitPoints.current = 20;
            var local = new LocalHPSystemProcessor();
            local.Init(target);
            var hits = new System.Collections.Generic.List<float>();
            target.AddSubscriber(new Listener((message, parameters) => { if (message == Message.Hit) hits.Add(parameters.Get<float>(0)); }));
            local.Process(-1, target.GetComponent<CapsuleCollider>(), settings, target.Team);
            local.Process(-1, target.GetComponent<CapsuleCollider>(), settings, 1);
            Assert.Equal(new[] { 20f }, hits);
            target.HitPoints.current = 100;
            var my = new MyHPSystemProcessor();
            my.Init(target);
            my.Process(-1, head, settings, 1);
            Assert.Equal(70, target.HitPoints.current);
        }

        [Fact]
        public void HitPointRegistry()
        {
            IUnitController player = Battle();
            HitPointsSystem target = Target(player);
            var net = StaticType.NetEventsDispatcher.Instance<INetEventsDispatcher>();
            net.RaiseEventAll(NetEvent.Damage, target.ViewID, 30f, -1, (int)ColliderType.Body);
            Assert.Equal(70, target.HitPoints.current);
            net.RaiseEventAll(NetEvent.Respawn, target.ViewID, new Vector3(0, 0, 20), Quaternion.identity);
            Assert.Equal((100f, new Vector3(0, 0, 20)), (target.HitPoints.current, target.transform.position));
            net.RaiseEventAll(NetEvent.PlayerDead, target.ViewID, -1);
            var tank = Host.Find("Map/Tank").GetComponent<HitPointsSystem>();
            var handler = tank.GetComponent<HitPointsSystemHandler>();
            Assert.Equal((tank.ViewID, 1, false), (handler.OwnerID, handler.Team, handler.IsMine));
        }

        [Fact]
        public void ExplosionsAndFractures()
        {
            IUnitController player = Battle();
            HitPointsSystem target = Target(player);
            var settings = new Settings();
            settings[SettingName.Damage] = new Clamper(30, 30);
            Collider barrel = Host.Find("Map/Barrel").GetComponent<Collider>();
            StaticType.CollidersContainer.Instance<ICollidersContainer>().GetCollider(barrel).Process(-1, barrel, settings, barrel.transform.position, 0);
            // The barrel's own explosion (radius 5, damage 30) reaches the target 4 away after 0.04 s.
            Play.Do("wait 0.02");
            Assert.Equal(100, target.HitPoints.current);
            Play.Do("wait 0.04");
            Assert.Equal(70, target.HitPoints.current);
            var fractured = new Fractured { Id = 4 };
            var container = StaticType.FracturedContainer.Instance<FracturedContainer>();
            container.AddFracturedObject(new Fractured { Id = -1 });
            container.AddFracturedObject(fractured);
            Assert.False(container.ExplosionRequest(5, Vector3.zero, 1, 1));
            Assert.True(container.ExplosionRequest(4, Vector3.one, 150, 10));
            Assert.Equal((150f, 10f), (fractured.Force, fractured.Radius));
        }

        private class Fractured : IFractured
        {
            public int Id { get; set; }
            public string Name => "Fractured";
            public float Force, Radius;
            public void Explode(Vector3 point, float force) { }
            public void Explode(Vector3 position, float force, float radius, bool playSound, bool spawnEffect, bool includeFree, bool checkIntegrity) => (Force, Radius) = (force, radius);
        }

        [Fact]
        public void DestructibleObjects()
        {
            IUnitController player = Battle();
            GameObject barrel = Host.Find("Map/Barrel");
            ICollider crashable = StaticType.CollidersContainer.Instance<ICollidersContainer>().GetCollider(barrel.GetComponent<Collider>());
            var settings = new Settings();
            settings[SettingName.Damage] = new Clamper(20, 20);
            crashable.Process(-1, barrel.GetComponent<Collider>(), settings, barrel.transform.position, 0);
            Assert.True(barrel.activeSelf);
            crashable.Process(-1, barrel.GetComponent<Collider>(), settings, barrel.transform.position, 0);
            Assert.False(barrel.activeSelf);
            Assert.True(Host.Find("Pieces").activeSelf);
        }

        [Fact]
        public void HazardsAndDetonator()
        {
            IUnitController player = Battle();
            HitPointsSystem target = Target(player);
            Take(3.1f);
            Play.Do("key Fire1");
            Play.Do("wait 2.5");
            // The rocket passes its team mate without exploding, but faster than its Speed 5.
            Assert.True(target.HitPoints.Minimum);
            Walk("Horizontal 1", 2);
            Assert.True(player.SettingsContainer.GetSetting(SettingName.HP).Minimum);
        }

        [Fact]
        public void ImpactsAndBuffs()
        {
            IUnitController player = Battle();
            Settings weapon = player.WeaponSwitcher.CurrentWeapon.SettingsContainer.GetSettings();
            weapon[SettingName.Cage].current = 2;
            var delta = new Settings();
            delta[SettingName.Cage] = new Clamper(50);
            var buffs = ((Component)player.WeaponSwitcher.CurrentWeapon).gameObject.AddComponent<BuffInteractor>();
            buffs.AddSubscriber(player.WeaponSwitcher.CurrentWeapon);
            buffs.Interact(ImpactFactory.CreateImpact(ImpactType.Permanent, delta));
            Assert.Equal(5.5f, weapon[SettingName.Cage].current);
            Assert.Contains("\"5\"", Hud("Cage"));
            IImpact timer = ImpactFactory.CreateImpact(ImpactType.Timer, delta, 1f);
            timer.Begin(weapon, buffs);
            Assert.Equal(7, weapon[SettingName.Cage].current);
            Play.Do("wait 1.1");
            Assert.Equal(5.5f, weapon[SettingName.Cage].current);
            weapon[SettingName.Cage].current = 0;
            ImpactFactory.CreateImpact(ImpactType.Periodic, delta, 1f, 2).Begin(weapon, buffs);
            Play.Do("wait 3");
            Assert.Equal(7, weapon[SettingName.Cage].current);
        }

        [Fact]
        public void Pickups()
        {
            IUnitController player = Battle();
            var hp = player.SettingsContainer.GetSetting(SettingName.HP);
            hp.current = 20;
            // The bonuses loader has placed the medkit at its spawn on the map.
            GameObject medkit = Host.Find("Medkit");
            float spin = medkit.transform.eulerAngles.y;
            Play.Do("axis Horizontal -1");
            Play.Do("wait 1");
            Assert.Equal(70, hp.current);
            Assert.False(medkit.activeSelf);
            Assert.False(medkit.GetComponent<ObjectRotation>().enabled);
            Assert.True(medkit.transform.eulerAngles.y > spin);
            Play.Do("axis Horizontal 1");
            Play.Do("wait 2.5");
            Play.Do("axis Horizontal 0");
            WeaponBehavior[] weapons = player.Transform.GetComponentsInChildren<WeaponBehavior>();
            Assert.Equal(2, weapons.Length);
            Play.Do("key Fire1");
            Assert.Equal(new[] { 7f, 6f }, weapons.Select(weapon => weapon.SettingsContainer.GetSetting(SettingName.Cage).current));
        }

        [Fact]
        public void InteractiveObjects()
        {
            IUnitController player = Battle();
            GameObject terminal = Host.Find("Map/Terminal");
            // Within 4 of the terminal it is the current interactive, and its Use prompt shows.
            GameObject prompt = Host.Find("UIMain/PanelBattle(Clone)/Use");
            Walk("Horizontal 1", 0.2f);
            Assert.False(prompt.activeSelf);
            Walk("Horizontal -1", 0.2f);
            Assert.True(prompt.activeSelf);
            Play.Do("key Use");
            Assert.Equal((1, Page.GlobalMap), (terminal.GetComponent<Animator>().GetInteger("State"), StaticType.UI.Instance<IUI>().CurrentPage));
            GameObject pistol = Host.Find("Weapon_DesertEagle_Name");
            pistol.transform.position = player.Transform.position + Vector3.right;
            Play.Do("wait 0.1");
            Play.Do("key Use");
            Assert.Same(player.Transform.GetComponent<WeaponSwitcher>().WeaponPoint, pistol.transform.parent);
        }

        [Fact]
        public void OtherUnitSetup()
        {
            Battle();
            AI ai = Bot(new Vector3(-8, 0, 8));
            Assert.Equal("Unit_Enemy", LayerMask.LayerToName(ai.GameObject.layer));
            GameObject pickUp = Host.Find("Weapon_DesertEagle_Name");
            Assert.Equal((1.5f, true), (pickUp.GetComponent<SphereCollider>().radius, pickUp.GetComponent<SphereCollider>().isTrigger));
            Assert.Equal((10, 1), (pickUp.GetComponent<IInventoryItem>().Weight, pickUp.GetComponent<IInventoryItem>().Id));
            Assert.InRange(pickUp.GetComponent<Rigidbody>().angularVelocity.magnitude, 0.001f, 500);
            GameObject Unit(ControllerType type)
            {
                var unit = new GameObject(type.ToString());
                unit.AddComponent<SingleSync>();
                unit.AddComponent<SimpleNetPlayer>();
                new GameObject("Main Turret").transform.SetParent(unit.transform);
                var initializer = unit.AddComponent<UnitInitializer>();
                initializer.type = type;
                initializer.Init();
                Host.Frame();
                return unit;
            }
            GameObject tank = Unit(ControllerType.Tank);
            Assert.Equal((750f, 20f, 60f), (tank.GetComponent<Rigidbody>().mass, tank.GetComponent<SettingsContainer>().GetSetting(SettingName.Speed).Max, tank.GetComponent<SettingsContainer>().GetSetting(SettingName.AngularSpeed).Max));
            Assert.NotNull(tank.transform.Find("Main Turret").GetComponent<AimingSystemAuto>());
            Assert.Equal(250, Unit(ControllerType.Human).GetComponent<SettingsContainer>().GetSetting(SettingName.Speed).current);
            Assert.Equal(Page.Battle, StaticType.UI.Instance<IUI>().CurrentPage);
        }

        [Fact]
        public void SpawnPoints()
        {
            IUnitController player = Battle();
            var respawn = StaticType.RespawnController.Instance<RespawnController>();
            Assert.Equal("Spawn1", respawn.GetPoint(0, 2).name);
            Assert.Equal(new[] { "Spawn0" }, respawn.GetNear(0, player.Transform.position, 6, 1).Select(point => point.name));
            Assert.Null(respawn.GetNear(5, Vector3.zero, 1, 1));
            var start = new GameObject("StartCorner");
            start.transform.position = new Vector3(-40, 0, 30);
            var end = new GameObject("EndCorner");
            end.transform.position = new Vector3(-21, 0, 45);
            Prefabs.Set(respawn, "startCorner", start.transform);
            Prefabs.Set(respawn, "endCorner", end.transform);
            respawn.Init();
            Host.Frame();
            Assert.Equal(new[] { -40f, -40f, -30f, -30f }, Host.Find("Battle/Spawns").GetComponentsInChildren<Spawn>().Select(spawn => spawn.transform.position.x));
            Assert.Equal(0.1f, respawn.GetPoint(-1).position.y, 3);
            // Cells past the ground's edge get no spawn.
            start.transform.position = new Vector3(-40, 0, 45);
            end.transform.position = new Vector3(-40, 0, 65);
            respawn.Init();
            Host.Frame();
            Assert.Equal(new[] { 45f }, Host.Find("Battle/Spawns").GetComponentsInChildren<Spawn>().Select(spawn => spawn.transform.position.z));
        }

        [Fact]
        public void MapProps()
        {
            Battle();
            Assert.Equal(Host.Find("Map/WeaponSpawns/Pistol").transform.position, Host.Find("Weapon_DesertEagle_Name").transform.position);
            var cover = Host.Find("Map/Covers/Cover").GetComponent<CyreLor.SCENE.HideoutSpawner>();
            for (int i = 0; i < 30; i++) cover.Reaction(Message.Spawn);
            Assert.Equal(3, Host.Find("Map/Covers").GetComponentsInChildren<BoxCollider>().Length);
        }

        [Fact]
        public void StatBag()
        {
            Battle();
            var bag = new Settings();
            Assert.Equal(0, bag[SettingName.Scope].Max);
            bag[SettingName.Scope].current = 5;
            Assert.False(bag.Contains(SettingName.Scope));
            bag[SettingName.Cage] = new Clamper(0, 2, 10);
            bag[SettingName.Damage] = new Clamper(100);
            Settings copy = bag.Clone();
            var other = new Settings();
            other[SettingName.Cage] = new Clamper(0, 0.17f, 1);
            other[SettingName.Radius] = new Clamper(3);
            bag.Koef(other);
            Assert.Equal((3f, 2f), (bag[SettingName.Cage].current, copy[SettingName.Cage].current));
            bag.Contact(other);
            Assert.Equal(3, bag[SettingName.Radius].current);
            copy.Replace(other);
            Assert.Equal((0.17f, false), (copy[SettingName.Cage].current, copy.Contains(SettingName.Radius)));
            Settings sum = copy + other;
            Assert.Same(copy, sum);
            Assert.Equal("12.3", new Setting(SettingName.Cage, new Clamper(0, 0.1234f, 1)).ToPercent());
        }

        [Fact]
        public void ModelsAndSkins()
        {
            // The hangar shows the weapon set in the shop.
            SignedIn("Shop");
            Play.Do("click UIMain/WindowShop(Clone)/Items/M4");
            Play.Do("click UIMain/WindowShop(Clone)/Set");
            Assert.NotNull(Host.Find("Battle/Hangar/Model/M4(Clone)").GetComponent<ModelWeapon>());
            // The hero wears the vest set in the shop: its item point takes the vest's mesh on the hero's own bones.
            Play.Do("click UIMain/WindowShop(Clone)/Vest");
            Play.Do("click UIMain/WindowShop(Clone)/Items/Vest");
            Play.Do("click UIMain/WindowShop(Clone)/Set");
            GameObject soldier = Host.Find("Battle/Hangar/Soldier");
            var vest = soldier.transform.Find("Vest").GetComponent<SkinnedMeshRenderer>();
            Assert.Equal(("Vest", soldier.transform.Find("Body")), (vest.sharedMesh.name, vest.bones.Single()));
            IWeaponEntity pistol = StaticType.Entities.Instance<IEntitiesContainer>().GetWeaponByID(1);
            var point = new GameObject("FirstPersonPoint").AddComponent<ModelPoint>();
            var mounted = (Model)point.InstantiateModel(pistol);
            Assert.Equal((point.transform, "LocalPlayer"), (mounted.transform.parent, LayerMask.LayerToName(mounted.gameObject.layer)));
            // The hero's materials are those of its body: shadow meshes and particles are left out.
            new GameObject("Shadow").AddComponent<MeshRenderer>().transform.SetParent(soldier.transform);
            new GameObject("Sparks").AddComponent<ParticleSystem>().gameObject.AddComponent<MeshRenderer>().transform.SetParent(soldier.transform);
            Assert.Equal(new[] { "Body", "Team", "Vest" }, soldier.GetComponent<MaterialsContainer>().Renderers.Select(renderer => renderer.name));
        }

        [Fact]
        public void CharacterCustomization()
        {
            // The equipment window's skin picker steps the hero's skins.
            SignedIn("Equipment");
            GameObject soldier = Host.Find("Battle/Hangar/Soldier");
            Material skin = soldier.GetComponentInChildren<SkinnedMeshRenderer>().materials[0];
            Play.Do("click UIMain/WindowEquipment(Clone)/Skin/Next");
            Assert.Equal(1, SaveKey.Skin.Get(0));
            Assert.Equal("forest", skin.mainTexture.name);
            // The bundle holds two skins beside its soldier prefabs: the next one is the first again.
            Play.Do("click UIMain/WindowEquipment(Clone)/Skin/Next");
            Assert.Contains("\"desert\"", Play.Do("show UIMain/WindowEquipment(Clone)/Skin/Name"));
            Assert.Equal("desert", skin.mainTexture.name);
            var slot = new CustomizationSlot(CustomizeType.Head, true);
            GameObject[] heads = { new GameObject("HeadA"), new GameObject("HeadB") };
            foreach (GameObject head in heads) slot.Add(new CustomizationItem(head.name, head.transform), false);
            slot.Set(0);
            slot.Next(1);
            Assert.Equal((false, true, 1), (heads[0].activeSelf, heads[1].activeSelf, StaticType.Profile.Instance<IProfile>().GetItemIdInSlot(CustomizeType.Head)));
            slot.Next(1);
            Assert.True(heads[0].activeSelf);
            // In battle the soldier's team mark takes the texture of the team that the units loader sets (0).
            IUnitController player = Battle();
            Assert.Equal("blue", player.Transform.Find("Team").GetComponent<Renderer>().sharedMaterial.mainTexture.name);
        }

        [Fact]
        public void Effects()
        {
            IUnitController player = Battle();
            // A hit on the target's body leaves blood for 1.5 s; one on the ground, the pooled impact.
            Play.Do("key Fire1");
            GameObject blood = Host.Find("Blood(Clone)");
            Assert.Equal(0, Vector3.Distance(new Vector3(0, 1.6f, -0.5f), blood.transform.position), 3);
            Play.Do("axis Mouse_Y -1");
            Play.Do("wait 0.5");
            Play.Do("axis Mouse_Y 0");
            Play.Do("key Fire1");
            ParticleSystem impact = Object.FindObjectOfType<ParticleSystem>();
            Assert.Equal(0, impact.transform.position.y, 3);
            Play.Do("wait 1.6");
            Assert.True(blood == null);
            Assert.False(impact.gameObject.activeInHierarchy);
            Play.Do("key Fire1");
            Assert.True(impact.gameObject.activeInHierarchy);
            var effects = ((Component)player.WeaponSwitcher.CurrentWeapon).gameObject.AddComponent<EffectSettings>();
            effects.SetEffect(EffectTarget.Shot, 0, new[] { player.Transform });
            effects.Reaction(Message.EffectRequest, EffectTarget.Shot);
            Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), particles => particles.transform.position == player.Transform.position);
            GameObject Decal(float x)
            {
                var decal = new GameObject("Blood");
                decal.SetActive(false);
                decal.transform.position = new Vector3(x, 0.5f, 0);
                var filter = decal.AddComponent<MeshFilter>();
                filter.sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right } };
                Prefabs.Fill(decal.AddComponent<Blood>(), "{\"meshFilter\": \".\", \"mask\": [\"Default\"]}");
                decal.AddComponent<DestroyByTimer>();
                decal.SetActive(true);
                return decal;
            }
            GameObject onGround = Decal(-20), inAir = Decal(60);
            Assert.Equal(-0.47f, onGround.GetComponent<MeshFilter>().mesh.vertices[1].y, 3);
            Host.Frame();
            Assert.True(inAir == null);
            Play.Do("wait 1.6");
            Assert.True(onGround == null);
        }

        [Fact]
        public void PhysicsCleanUp()
        {
            Battle();
            var settings = new Settings();
            settings[SettingName.Damage] = new Clamper(30, 30);
            Collider barrel = Host.Find("Map/Barrel").GetComponent<Collider>();
            StaticType.CollidersContainer.Instance<ICollidersContainer>().GetCollider(barrel).Process(-1, barrel, settings, barrel.transform.position, 0);
            GameObject wreck = Host.Find("Pieces");
            Walk("Horizontal 1", 0.9f);
            Walk("Vertical 1", 4.7f);
            Assert.True(wreck != null);
            Play.Do("wait 0.5");
            Assert.True(wreck == null);
        }

        private static FirstPersonCamera FirstPerson(Vector3 position)
        {
            GameObject rig = Prefabs.Spawn("Cameras/FirstPersonCamera");
            rig.transform.position = position;
            Host.Frame();
            return rig.GetComponentInChildren<FirstPersonCamera>();
        }

        [Fact]
        public void FirstPersonCamera()
        {
            Battle();
            FirstPersonCamera camera = FirstPerson(new Vector3(0, 0, -10));
            float sensitivity = StaticType.Options.Instance<IOptions>().GetValue(OptionType.MouseSensitivity) * 0.01f;
            camera.Reaction(Message.Axis, new System.Collections.Generic.Dictionary<int, float> { [2] = 1, [3] = 10 });
            Play.Do("wait 1");
            Assert.Equal(100 * sensitivity * 1.02f, camera.transform.parent.eulerAngles.y, 0);
            Assert.Equal(Mathf.Min(85, 500 * sensitivity * 1.02f), 360 - camera.transform.localEulerAngles.x, 0);
            camera.Reaction(Message.Axis, new System.Collections.Generic.Dictionary<int, float>());
            camera.Reaction(Message.Button, ButtonKey.Fire2, ButtonMode.Down);
            Assert.True(camera.Effecter.InZoom);
            camera.Reaction(Message.Crouch, true);
            Play.Do("wait 2");
            Assert.InRange(camera.transform.localPosition.y, 1, 1.4f);
            var aims = new System.Collections.Generic.List<Vector3>();
            camera.AddSubscriber(new Listener((message, parameters) => { if (message == Message.Aiming) aims.Add(parameters.Get<Vector3>(0)); }));
            Play.Do("wait 0.02");
            Assert.Equal(500, Vector3.Distance(camera.transform.position, aims.Last()), 0);
            camera.Reaction(Message.Recoil, 3f);
            Play.Do("wait 0.02");
            Assert.True(Prefabs.Get<Recoil>(camera, "recoil").Value > 0);
        }

        [Fact]
        public void AimAssistAndScopeFade()
        {
            IUnitController player = Battle();
            FirstPersonCamera camera = FirstPerson(new Vector3(10, 0, -30));
            var target = new GameObject("Target");
            target.transform.position = new Vector3(11, 1.6f, 0);
            target.AddComponent<AimingTarget>();
            var near = new GameObject("Near");
            near.transform.position = new Vector3(10, 1.6f, -25);
            near.AddComponent<AimingTarget>();
            Host.Frame();
            // The heads of the soldier and of the map's target are aiming targets as well.
            Assert.Equal(4, StaticType.AutoAimerContainer.Instance<IAimer>().Targets.Count);
            camera.Reaction(Message.Button, ButtonKey.Fire2, ButtonMode.Down);
            Play.Do("wait 1");
            Vector3 toTarget = target.transform.position - camera.transform.position;
            Assert.InRange(Vector3.Angle(camera.transform.forward, toTarget), 0, 1f);
            Object.Destroy(target);
            Play.Do("wait 0.1");
            Assert.False(Prefabs.Get<AutoAimer>(camera, "autoAimer").Active);
            var scope = new GameObject("Scope");
            var lens = scope.AddComponent<MeshRenderer>();
            lens.material = Resources.Load<Material>("Materials/Scope");
            Prefabs.Set(scope.AddComponent<AlphaTweener>(), "renderers", new Renderer[] { lens });
            Host.Frame();
            // Fire2 toggles the camera's zoom, which it sends through the UI: off, then on again.
            camera.Reaction(Message.Button, ButtonKey.Fire2, ButtonMode.Down);
            Assert.Equal(1, lens.material.color.a);
            camera.Reaction(Message.Button, ButtonKey.Fire2, ButtonMode.Down);
            Assert.Equal(0.1f, lens.material.color.a);
        }

        private class Highlight : MonoBehaviour, IHighlightable
        {
            public Color Color;
            public int Team => 1;
            public void On(Color color) => Color = color;
            public void Off() => Color = Color.clear;
        }

        [Fact]
        public void SeeThroughAndHighlight()
        {
            IUnitController player = Battle();
            // The camera highlights the target at its centre; turned right, it sees through the map's glass pane.
            var glass = Host.Find("Map/Glass").GetComponent<MeshRenderer>();
            Highlight mark = Target(player).gameObject.AddComponent<Highlight>();
            Play.Do("wait 0.1");
            Assert.Equal(("Glass", Color.red), (glass.sharedMaterial.name, mark.Color));
            Play.Do("axis Mouse_X 1");
            Play.Do("wait 0.6");
            Play.Do("axis Mouse_X 0");
            Play.Do("wait 0.1");
            Assert.Equal(("Transparent", Color.clear), (glass.sharedMaterial.name, mark.Color));
        }

        [Fact]
        public void HandsAndIK()
        {
            // The shop's model spawns the hands.
            Play.Start("shooter");
            Play.Do("wait 1");
            Play.Agree();
            GameObject hands = Host.Find("UIMain/WindowShop(Clone)/Model/HandsMilitary(Clone)");
            var animator = hands.GetComponent<HandsAnimator>();
            var pistol = (ModelWeapon)new GameObject("Point").AddComponent<ModelPoint>().InstantiateModel(StaticType.Entities.Instance<IEntitiesContainer>().GetWeaponByID(1));
            var heard = new System.Collections.Generic.List<Message>();
            animator.AddSubscriber(new Listener((message, parameters) => heard.Add(message)));
            foreach (ISubscriber hand in new ISubscriber[] { animator, hands.GetComponent<IKController>() })
            {
                hand.Reaction(Message.ModelInstantiated, pistol);
                hand.Reaction(Message.AnimationRequest, HandsAnimationType.Reload);
            }
            Assert.True(hands.GetComponent<Animator>().GetBool("Reload"));
            IIKElement leftHand = pistol.IKElements[0];
            Assert.False(leftHand.Active);
            var events = hands.GetComponent<HandsAnimatorEvents>();
            Transform magazine = pistol.transform.Find("MagMount/Magazine");
            events.GetCage();
            Assert.Equal(hands.transform.Find("Model/CagePoint"), magazine.parent);
            events.EndReload();
            Assert.Equal((Message.AnimationResponse, "Right", 1), (heard.Single(), pistol.transform.parent.name, pistol.transform.Find("MagMount").childCount));
            Play.Do("wait 3.1");
            Assert.True(leftHand.Active);
            var clips = new GameObject("Clips");
            var animation = clips.AddComponent<Animation>();
            Prefabs.Fill(animation, "{\"m_Animations\": [\"idle\", \"reload_a\", \"reload_b\"]}");
            var handsAnimation = clips.AddComponent<CyreLor.WEAPONS.HandsAnimation>();
            Prefabs.Fill(handsAnimation, "{\"animation\": \".\", \"clips\": [{\"type\": \"Idle\", \"clips\": [\"idle\"]}, {\"type\": \"Reload\", \"layer\": 1, \"clips\": [\"reload_a\", \"reload_b\"]}]}");
            Host.Frame();
            Assert.True(animation["idle"].enabled);
            handsAnimation.Reaction(Message.AnimationRequest, HandsAnimationType.Reload);
            Play.Do("wait 0.2");
            Assert.False(animation["reload_a"].enabled || animation["reload_b"].enabled);
            Play.Do("wait 0.1");
            Assert.True(animation["reload_a"].enabled || animation["reload_b"].enabled);
        }

        private class Room : MonoBehaviour, IConnector
        {
            public int Spawned, Checks;
            public int MaxPlayersCount => 10;
            public int PlayersCount { get; set; } = 1;
            public bool IsMaster => true;
            public GameObject SpawnWithTeam(bool bot, string weaponId = null) { Spawned++; return null; }
            public void CheckOnStart() => Checks++;
            public bool IsEmpty => false;
            public StaticType StaticType => StaticType.Connector;
            public void SaveInstance() => StaticContainer.Set(StaticType, this);
            public void DeleteInstance() { }
            public string Description { get; set; }
            public System.Collections.Generic.List<ISubscriber> Subscribers { get; } = new System.Collections.Generic.List<ISubscriber>();
            public void AddSubscriber(ISubscriber subscriber) { }
            public void RemoveSubscriber(ISubscriber subscriber) { }
            public void Event(Message message, params object[] parameters) { }
            public void Reaction(Message message, params object[] parameters) { }
        }

        [Fact]
        public void RoomBots()
        {
            Play.Start("shooter");
            Play.Do("wait 1");
            Play.Agree();
            Room room = new GameObject("Room").AddComponent<Room>();
            Object.DontDestroyOnLoad(room);
            room.SaveInstance();
            var bots = StaticType.AIDispatcher.Instance<AIDispacther>();
            var connected = new System.Collections.Generic.List<string>();
            StaticType.UI.AddSubscriber(new Listener((message, parameters) => { if (message == Message.Connected) connected.Add(parameters.Get<string>(0) + " " + parameters.Get<int>(0)); }));
            bots.Reaction(Message.JoinRoom);
            Play.Do("wait 9.9");
            Assert.Empty(connected);
            Play.Do("wait 0.2");
            Assert.Equal(new[] { "bot_0 8001" }, connected);
            room.PlayersCount = 2;
            StaticType.NetEventsDispatcher.Instance<INetEventsDispatcher>().RaiseEventAll(NetEvent.PrepareToStartBattle, 2);
            Assert.Equal(new[] { "bot_0 8001", "bot_1 8002", "bot_2 8003" }, connected);
            Assert.Equal((3, 3), (bots.CurrentBots, room.Checks));
            Play.Do("wait 20");
            Assert.Equal(3, connected.Count);
            Play.Do("click UIMain/PanelMain(Clone)/ToBattle");
            Play.Do("wait 5.9");
            Assert.Equal((2, 1), (room.Spawned, bots.CurrentBots));
        }

        private class Listener : ISubscriber
        {
            private readonly System.Action<Message, object[]> heard;
            public Listener(System.Action<Message, object[]> heard) { this.heard = heard; }
            public string Description { get; set; }
            public void Reaction(Message message, params object[] parameters) => heard(message, parameters);
        }
    }
}
