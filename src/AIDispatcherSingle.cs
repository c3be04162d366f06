/*
 * Spawns and runs the AI bots for a match. Start scales the neutral caps to the device's memory.
 * Reaction turns UI messages into StartGame, EndGame and DestroyBots, and ProfileLoaded supplies
 * the unit data that spawning reads, so it must come before the game phase. BotsCoroutine fills a
 * pool of neutral bots, releases a first batch, spawns one bot per team with recruits, then keeps
 * topping neutrals up from the pool. Every bot passes through SetBot, which attaches the gang AI
 * and counts it per team in teams. SetOwner moves those counts between teams, and Kill adds
 * neutral bots where a unit died.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class AIDispatcherSingle : StaticBehaviour, IAIDispacther
    {
        [SerializeField] private Clamper maxNeutralsCount = new Clamper(500f, 750f, 1000f);
        [SerializeField] private Clamper maxNeutralsOnScene = new Clamper(175f, 250f, 330f);
        [SerializeField] private int botsCount = 9;
        [SerializeField] private float timer = 0.025f;
        /// <summary>
        /// Memory in MB, the unit of Unity's systemMemorySize, at which the ratio computed in Start
        /// reaches 1.
        /// </summary>
        [SerializeField] private int referenceMemoryMax = 3072;
        [SerializeField] private Clamper agression = new Clamper(60f, 80f, 100f);
        [SerializeField] private int killBonus = 10;

        [SerializeField] private List<string> nicks = new List<string>();

        private bool started;
        private Transform rootNeutral;
        private Transform rootTeams;

        private DataUnitsCrowd dataUnits;

        private int number = 0;
        private float bonusProbability = 0.07f;
        public int CurrentBots { get; set; }

        [SerializeField] private Transform poolParent;
        /// <summary>
        /// Live unit count per team: -1 is neutral and 1 to 9 are the bot teams that BotsCoroutine
        /// creates. The keys are seeded because SetOwner indexes directly and throws
        /// KeyNotFoundException for a missing team.
        /// </summary>
        private Dictionary<int, int> teams = new Dictionary<int, int>()
        {
            {-1, 0 },
            {0, 0},
            {1, 0},
            {2, 0},
            {3, 0},
            {4, 0},
            {5, 0},
            {6, 0},
            {7, 0},
            {8, 0},
            {9, 0}
        };
        private List<BOTS.AI> bots = new List<BOTS.AI>();
        private Coroutine botsCoroutine;
        /// <summary>
        /// Neutral bots instantiated under poolParent but not yet given AI; GetBotFromPool takes
        /// them from the front, in creation order.
        /// </summary>
        private List<ColliderInfo> pool = new List<ColliderInfo>();

        private IGameManager gameManager;
        protected IGameManager GameManager
        {
            get
            {
                // Caches the manager on first use; a null result is looked up again on the next
                // access.
                if (gameManager == null)
                { gameManager = StaticType.GameManager.Instance<IGameManager>(); }

                return gameManager;
            }
        }

        public override StaticType StaticType => StaticType.AIDispatcher;

        public void RemoveBot()
        {
            
        }
        private void Start()
        {
            int memory = SystemInfo.systemMemorySize;

            // The float cast avoids integer division, which would give 0 for any memory below the
            // reference. Example: 1536 / 3072 gives k = 0.5, while 4096 / 3072 = 1.33 is clamped
            // to 1.
            float k = Mathf.Clamp01((float)memory / referenceMemoryMax);

            Debug.LogError(memory + " / " + referenceMemoryMax + " = " + k);

            maxNeutralsCount.current = maxNeutralsCount.GetPercent(k);
            maxNeutralsOnScene.current = maxNeutralsOnScene.GetPercent(k);

            StaticType.UI.AddSubscriber(this);
        }

        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);

            switch (message)
            {
                case Message.GamePhase:

                    GamePhase phase = parameters.Get<GamePhase>(0);
                    switch (phase)
                    {
                        case GamePhase.Game:
                            StartGame();
                            break;

                        case GamePhase.Result:
                            EndGame();
                            break;
                    }

                    break;


                case Message.SetPage:

                    Page page = parameters.Get<Page>(0);
                    switch (page)
                    {
                        case Page.Base:
                            DestroyBots();
                            break;

                        case Page.Respawn:
                            EndGame();
                            break;
                    }
                    break;

                case Message.ProfileLoaded:
                    // Must arrive before GamePhase.Game, since BotsCoroutine and Kill read
                    // dataUnits.Neutral.
                    dataUnits = ExtensionsBase.GetDatas<DataUnitsCrowd>(ReferenceType.Units);
                    break;
            }
        }

        private void DestroyBots()
        {
            foreach (BOTS.AI bot in bots)
            {
                Destroy(bot.GameObject);
            }
            bots.Clear();

            foreach (ColliderInfo info in pool)
            {
                Destroy(info.gameObject);
            }
            pool.Clear();
        }
        private void StartGame()
        {
            started = true;

            // Stopping any previous run leaves a single coroutine drawing from the pool.
            if (botsCoroutine != null)
            {
                StopCoroutine(botsCoroutine);
            }
            teams = new Dictionary<int, int>
            {
                {-1, 0 },
                {0, 0},
                {1, 0},
                {2, 0},
                {3, 0},
                {4, 0},
                {5, 0},
                {6, 0},
                {7, 0},
                {8, 0},
                {9, 0}
            };
            // StartCoroutine runs the coroutine up to its first yield before it returns. So the
            // pool is built, and if the first batch is not empty its first bot is named, before
            // number is reset below.
            botsCoroutine = StartCoroutine(BotsCoroutine());
            number = 0;
        }

        private void EndGame()
        {
            // Both Result and Respawn lead here; every call after the first returns at once.
            if (!started)
            { return; }

            started = false;

            // Bots are only disabled here; the refill loop in BotsCoroutine ends at its next check
            // of started.
            foreach (BOTS.AI bot in bots)
            {
                bot.Enabled = false;
                bot.PController.Enabled = false;
            }
        }

        public void Kill(Vector3 position)
        {
            if (!started)
            { return; }
                

            // Example: a death at (5, 0, 5) adds ten new neutral bots, not pooled ones, within 2
            // units horizontally, because y is reset to the death height. SetBot runs inside
            // InstantiateBot before this move, so Spawns are looked up near the respawn point.
            for(int i = 0; i<killBonus; i++)
            {
                ColliderInfo bot = InstantiateBot(-1, dataUnits.Neutral);
                Vector3 pos = position + UnityEngine.Random.insideUnitSphere * 2f;
                pos.y = position.y;
                bot.transform.position = pos;

            }
        }

        private IEnumerator BotsCoroutine()
        {
            DataUnitCrowd neutral = dataUnits.Neutral;

            // Builds the whole pool in one frame with no yield; each bot and its Model wait under
            // poolParent until GetBotFromPool detaches them.
            for (int i = 0; i < maxNeutralsCount.current; i++)
            {
                ColliderInfo neutralBot = InstantiateBotToPool(-1, neutral);
                neutralBot.transform.SetParent(poolParent);
                neutralBot.Model.transform.SetParent(poolParent);
                pool.Add(neutralBot);
            }

            // The first batch is a tenth of the on-scene cap, released one bot per frame: a cap of
            // 250 gives 25.
            int count = (int)(maxNeutralsOnScene.current * 0.1f);
            for (int i = 0; i < count; i++)
            {
                GetBotFromPool(-1, neutral);
                yield return null;
            }

            List<DataUnitCrowd> inScene = new List<DataUnitCrowd>() { neutral, dataUnits.Current };

            List<int> rands = new List<int>() { 50, 40, 10 };

            // The inspector list is used when it has entries; otherwise names come from the nicks
            // array of the strings.nicks JSON.
            if (nicks == null || nicks.Count == 0)
            {
                DataString textData = ExtensionsBase.GetData<DataString>(ReferenceType.Strings, "strings.nicks");
                Dictionary<string, object> dict = JsonHelper.FromJSON(textData.Value);
                List<object> list = dict.Extract<List<object>>("nicks");
                if (nicks == null)
                { nicks = new List<string>(); }
                foreach (object o in list)
                {
                    nicks.Add(o.ToString());
                }
            }



            for (int i = 0; i < botsCount; i++)
            {
                // Range(0, 101) yields 0 to 100. Subtracting the weights 50, 40 and 10 in turn, 0
                // to 50 gives res 0, 51 to 90 gives res 1 and 91 to 100 gives res 2. For 73, the
                // steps give 23 and then -17, so res is 1. Only res 0 is tested below, so 1 and 2
                // share the GetRandom branch.
                int random = UnityEngine.Random.Range(0, 101);

                int res = 0;

                for (int j = 0; j < rands.Count; j++)
                {
                    random -= rands[j];
                    if (random <= 0)
                    {
                        res = j;
                        break;
                    }
                }
                ColliderInfo bot = InstantiateBot(i + 1, res == 0 ? neutral : dataUnits.GetRandom(inScene));
                bot.Player.Nick = nicks.RandomElement();
                yield return null;
                Recruiter recruiter = bot.GetComponentInChildren<Recruiter>();
                // Rank level 3 gives 2 neutral recruits and level 1 gives none; each recruit is
                // registered with the Recruiter and moved to the point it returns.
                long levelBonus = bot.Player.Rank.Level - 1;
                for (int j = 0; j < levelBonus; j++)
                {
                    ColliderInfo mine = InstantiateBot(-1, neutral);
                    Transform point = recruiter.SetMine(mine, false);
                    mine.transform.position = point.position;

                    yield return null;
                }

                float rnd = UnityEngine.Random.Range(0f, 1f);

                // A Range(0f, 1f) value below 0.07 gives about a 7% chance of ten extra recruits.
                if (rnd < bonusProbability)
                {
                    for (int j = 0; j < 10; j++)
                    {
                        ColliderInfo mine = InstantiateBot(-1, neutral);
                        Transform point = recruiter.SetMine(mine, false);
                        mine.transform.position = point.position;

                        yield return null;
                    }
                }
            }


            while (started && pool.Count > 0)
            {
                yield return new WaitForSeconds(timer);
                int onScene = 0;
                // teams[-1] counts every neutral set up by SetBot, Kill spawns and recruits
                // included, so those also hold back the refill.
                if (teams.TryGetValue(-1, out onScene) && onScene >= maxNeutralsOnScene.current)
                { continue; }
                // Releases a tenth of the gap, at least one. A cap of 250 with 180 neutrals gives
                // 7; with 245 neutrals the 0.5 truncates to 0 and is raised to 1.
                count = Mathf.Max((int)((maxNeutralsOnScene.current - onScene) * 0.1f), 1);
                for (int i = 0; i < count; i++)
                {
                    GetBotFromPool(-1, neutral);
                    yield return null;
                }
            }
        }


        public void SetBot(ColliderInfo bot, int team, Data data)
        {
            DataUnitCrowd dataUnit = (DataUnitCrowd)data;

            string layerName = team == -1 ? "Neutral" : "Player_" + team;
            bot.gameObject.layer = LayerMask.NameToLayer(layerName);

            IUnitController raider = GameManager.PrepareToBattle(
                bot.gameObject,
                dataUnit.ReferenceId,
                false,
                team);


            BOTS.AIGangs gang = new BOTS.AIGangs(bot.gameObject);

            raider.AI = gang;
            gang.AgressionCount = (int)agression.RandomValue();
            gang.AttackDistance = team == -1 ? 3f : 7f;
            gang.Neutral = team == -1;

            gang.Spawns = RespawnController.GetNear(
                -1,
                bot.transform.position,
                30f,
                3);
            gang.AddAction(
                AIStatus.Calmness,
                BOTS.ActionsFactory.CreateSearch(
                    false,
                    0.01f,
                    gang));
            if (team != -1)
            {
                gang.Main = true;
            }
            if (!teams.ContainsKey(team))
            { teams.Add(team, 0); }
            teams[team]++;

            bots.Add(gang);

            // A clone named Crowd(Clone) becomes Bot[Crowd]; Team: -1; Number: 4; ..., with the
            // bracket taking the place of (Clone).
            bot.gameObject.name = "Bot[" + bot.gameObject.name.Replace("(Clone)", "]") +
                "; Team: " + team + "; Number: " + number + "; Agression:" + gang.AgressionCount + "; Spawns: " + gang.Spawns.Count;
            bot.Init();
            ++number;
        }

        private ColliderInfo InstantiateBotToPool(int team, DataUnitCrowd dataUnit)
        {
            // Only instantiates, colors and places a bot; the caller either adds it to pool or
            // passes it to SetBot.
            ColliderInfo bot = null;
            string referencePrefab = dataUnit.Reference.Prefab;


            bot = Instantiate(ResourcesLoader.Load<ColliderInfo>(referencePrefab));
            // A unit whose reference is neutral but which joins a real team takes that team's
            // material from GameManager.
            bot.Customizer.SetData(
                dataUnit,
                (dataUnit.Reference.IsNeutral && team != -1) ?
                    GameManager.GetMaterial(team) :
                    dataUnit.Reference.Material);

            Transform point = RespawnController.GetPoint(
                -1,
                team == -1 ? 2f : 50f);
            bot.transform.position = point.position;
            bot.transform.rotation = point.rotation;

            return bot;
        }
        private ColliderInfo GetBotFromPool(int team, DataUnitCrowd dataUnit)
        {
            if (pool.Count == 0)
            { return null; }

            ColliderInfo bot = pool[0];
            pool.RemoveAt(0);
            // SetParent keeps world positions, so the bot stays at the respawn point that was
            // picked when it was pooled.
            bot.transform.SetParent(null);
            bot.Model.transform.SetParent(null);
            SetBot(bot, team, dataUnit);

            return bot;
        }

        private ColliderInfo InstantiateBot(int team, DataUnitCrowd dataUnit)
        {
            ColliderInfo bot = InstantiateBotToPool(team, dataUnit);

            SetBot(bot, team, dataUnit);

            return bot;
        }

        public void SetOwner(int oldTeam, int newTeam, BOTS.AI bot)
        {
            // Unlike SetBot, this adds no key: an unknown team throws KeyNotFoundException.
            teams[oldTeam]--;
            teams[newTeam]++;
        }
    }
}
