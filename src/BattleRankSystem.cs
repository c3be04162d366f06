/*
 * Tracks frags within a level and turns them into battle ranks. It listens to the SceneManager
 * static, where LevelLoaded resets progress, and reacts to StatisticUpdate messages; each Frags
 * update raises FragUp with progress inside the current rank, and RankUp when the cumulative
 * threshold is reached. levels holds the frags each rank needs, and the UI is subscribed to these
 * events in Start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class BattleRankSystem : MonoBehaviour, IBattleRankSystem
    {
        private List<ISubscriber> subscribers;
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
                return;
            if (Subscribers.Contains(subscriber))
                return;
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(type, parameters);
            }
        }

        [SerializeField]
        private int[] levels = null;
        [SerializeField]
        private int currentLevel = 0;
        [SerializeField]
        private int currentFrags = 0;
        /// <summary>
        /// Frags needed to leave the current rank: levels[0] through levels[currentLevel] summed.
        /// With levels {3, 5, 7} and currentLevel 1 this is 8.
        /// </summary>
        private int Summ
        {
            get
            {
                int summ = 0;
                for (int i = 0; i < currentLevel + 1; i++)
                {
                    summ += levels[i];
                }
                return summ;
            }
        }

        public string Description { get { return "[BattleRankSystem] " + this.name; } set { this.name = value; } }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.StatisticUpdate:
                    if(parameters.Get<StatisticParameter>(0) == StatisticParameter.Frags)
                    {
                        // Once every rank is passed, further frags are not counted, and Summ is
                        // never read with currentLevel past the array.
                        if (levels.Length <= currentLevel)
                            return;
                        currentFrags++;
                        int oldSumm = 0;
                        for (int i = 0; i < currentLevel; i++)
                        {
                            oldSumm += levels[i];
                        }
                        // FragUp carries frags earned since entering the current rank. With levels
                        // {3, 5, 7}: the third frag gives FragUp 3 and RankUp(1, 5); the fourth
                        // gives FragUp 1; the eighth reaches Summ 8 and gives RankUp(2, 7); the
                        // fifteenth moves to level 3 with no RankUp.
                        Event(Message.FragUp, currentFrags - oldSumm);
                        if (Summ <= currentFrags)
                        {
                            currentLevel++;
                            if (currentLevel < levels.Length)
                                Event(Message.RankUp, currentLevel, levels[currentLevel]);
                        }
                    }
                    break;
                case Message.LevelLoaded:
                    currentFrags = 0;
                    currentLevel = 0;
                    break;
                default:
                    break;
            }
        }

        public bool IsEmpty => false;
        public StaticType StaticType => StaticType.BattleRankSystem;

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
            // Survives scene loads, so rank progress persists until LevelLoaded resets it.
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        private void OnDestroy()
        {
            DeleteInstance();
            ExtensionsBase.RemoveSubscriber(StaticType.SceneManager, this);
        }

        /// <summary>
        /// Returns the frag count of the current rank.
        /// </summary>
        public int GetData()
        {
            return levels[currentLevel];
        }

        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.SceneManager, this);
            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
        }
    }
}
