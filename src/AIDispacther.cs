/*
 * Acts as a scene-level dispatcher that simulates bot players joining a room and later spawns them
 * through the Connector. On Awake it registers itself in StaticContainer, and on Start it
 * subscribes to the Connector, NetEventsDispatcher, UI and SceneManager; OnDestroy undoes both.
 * JoinRoom starts Timer, which adds bots in batches. PrepareToStartBattle adds one batch sized
 * from the free player slots and stops Timer. LevelLoaded starts Spawn, which spawns one bot every
 * 3 seconds. The shared counter currentBots goes up in AddBot and down in Spawn and RemoveBot, so
 * it holds connected bots that have not yet been spawned.
 */
using System.Collections;
using System.Collections.Generic;
using CyreLor.BOTS;
using UnityEngine;

namespace CyreLor
{
    public class AIDispacther : MonoBehaviour, IAIDispacther, IStatic, ISender, ISubscriber
    {

        /// <summary>
        /// Number of bots announced by AddBot and not yet consumed by Spawn or RemoveBot.
        /// </summary>
        [SerializeField]
        private int currentBots;
        /// <summary>
        /// Seconds that Timer waits after JoinRoom before its first batch.
        /// </summary>
        [SerializeField]
        private int timeToInstantiation = 10;
        /// <summary>
        /// Upper bound for Timer's loop, further capped by the Connector's MaxPlayersCount.
        /// </summary>
        [SerializeField]
        private int maxBots = 9;
        /// <summary>
        /// Seconds between Timer batches.
        /// </summary>
        [SerializeField]
        private int instantiationDelay = 10;

        private Coroutine timerRoutine, spawnRoutine;
        private List<ISubscriber> subscribers;

        public void SetBot(ColliderInfo bot, int team, Data data)
        {
            
        }

        public int CurrentBots { get => currentBots; }
        public List<ISubscriber> Subscribers
        {
            get
            {
                // Created on first access, so callers never see a null list.
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }

                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            // A null subscriber is reported and ignored, and a duplicate is silently skipped, so
            // each subscriber receives an event at most once.
            if (subscriber == null)
            {
                Debug.LogErrorFormat("Subscriber is null! {0}", Description);
                return;
            }
            if (Subscribers.Contains(subscriber))
            {
                return;
            }

            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        public string Description
        {
            get => "[AIDispacther] " + name;
            // Setting the description renames the GameObject, while reading it adds the
            // "[AIDispacther] " prefix.
            set => name = value;
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.JoinRoom:
                    timerRoutine = StartCoroutine(Timer(timeToInstantiation));

                    break;
                case Message.NetMessageReceive:
                    // The NetEvent is read from the message parameters with Get, and so is the
                    // player count below.
                    switch (parameters.Get<NetEvent>())
                    {
                        case NetEvent.PrepareToStartBattle:

                            var playersCount = parameters.Get<int>();
                            if (playersCount <= 10)
                            {
                                // Free slots are the Connector's MaxPlayersCount minus its
                                // PlayersCount.
                                var toMax = ExtensionsBase.Instance<IConnector>(StaticType.Connector).MaxPlayersCount - ExtensionsBase.Instance<IConnector>(StaticType.Connector).PlayersCount;
                                // With several players and more than three free slots, the batch
                                // becomes a third of the free slots, because Min(3, toMax) is 3
                                // whenever toMax exceeds 3. Example: 10 max and 2 present gives 8,
                                // then 8 / 3 = 2 bots. With a single player all 8 slots are
                                // filled.
                                if (playersCount > 1 && toMax > 3)
                                {
                                    toMax /= Mathf.Min(3, toMax);
                                }
                                for (int i = 0; i < toMax; i++)
                                {
                                    AddBot();
                                }
                            }
                            // Battle preparation ends the periodic filling started by JoinRoom.
                            if (timerRoutine != null) StopCoroutine(timerRoutine);
                            break;

                        case NetEvent.StartBattle:
                            break;
                    }
                    break;
                case Message.LevelLoaded:
                    // spawnRoutine is assigned only here and never cleared, so later LevelLoaded
                    // messages do not start a second spawner.
                    if (spawnRoutine == null)
                        spawnRoutine = StartCoroutine(Spawn());
                    break;
            }
        }

        public bool IsEmpty => false;

        public StaticType StaticType => StaticType.AIDispatcher;

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        private void Awake()
        {
            SaveInstance();
        }

        private void OnDestroy()
        {
            DeleteInstance();
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            ExtensionsBase.RemoveSubscriber(StaticType.Connector, this);
            ExtensionsBase.RemoveSubscriber(StaticType.NetEventsDispatcher, this);
            ExtensionsBase.RemoveSubscriber(StaticType.SceneManager, this);
        }

        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.Connector, this);
            ExtensionsBase.AddSubscriber(StaticType.NetEventsDispatcher, this);
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            ExtensionsBase.AddSubscriber(StaticType.SceneManager, this);

        }        

        public void Kill(Vector3 position)
        {
        }

        private IEnumerator Spawn()
        {
            // Each iteration turns one counted bot into a spawned team member, so the loop drains
            // currentBots to zero; the log shows how many remain.
            while (currentBots > 0)
            {
                ExtensionsBase.Instance<IConnector>(StaticType.Connector).SpawnWithTeam(true);                

                currentBots--;
                Debug.LogWarningFormat("Bot Instantiated: bot_{0}", currentBots);
                yield return new WaitForSeconds(3);
            }
        }

        private IEnumerator Timer(float timeToInstantiate)
        {
            yield return new WaitForSeconds(timeToInstantiate);
            // Example: with maxBots 9 and MaxPlayersCount 10 the cap is 9. Each pass adds (free
            // slots / 5) bots, so 8 free slots add 1 bot, and fewer than 5 free slots add none
            // that pass, while the loop keeps waiting.
            while (currentBots < Mathf.Min(maxBots, ExtensionsBase.Instance<IConnector>(StaticType.Connector).MaxPlayersCount))
            {
                var toMax = ExtensionsBase.Instance<IConnector>(StaticType.Connector).MaxPlayersCount - ExtensionsBase.Instance<IConnector>(StaticType.Connector).PlayersCount;
                toMax /= 5;
                for (int i = 0; i < toMax; i++)
                {
                    AddBot();
                }
                yield return new WaitForSeconds(instantiationDelay);
            }
        }

        public void RemoveBot()
        {
            currentBots--;
        }

        public void SetOwner(int oldTeam, int newTeam, BOTS.AI bot)
        {
        }

        private void AddBot()
        {
            // The name uses the count before the increment, so the first bot is "bot_0", while the
            // UI Connected message gets 8000 plus the incremented count (8001 for that bot).
            var name = "bot_" + currentBots;
            Debug.LogWarningFormat("Bot Connected: {0}", name);
            currentBots++;

            
            ExtensionsBase.Reaction(StaticType.UI, Message.Connected, name, 8000+currentBots);
            // After each announced bot, the Connector is asked to run CheckOnStart.
            ExtensionsBase.Instance<IConnector>(StaticType.Connector).CheckOnStart();
        }
    }
}
