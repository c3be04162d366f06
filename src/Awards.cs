/*
 * Converts end-of-battle statistics into credits and experience. It listens to the Statistics
 * static for Result; on a win it prices each statistic through the awards table, adds the totals
 * to the profile and appends them to the list, then rebroadcasts Result to its subscribers, which
 * include the UI. It registers itself as the Awards static in Awake so other objects can find it
 * before Start runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class Awards : MonoBehaviour, IAwards
    {
        [SerializeField]
        public AwardParameter[] awards;

        /// <summary>
        /// Built lazily from awards on the first win; entries with ParameterType None are left out,
        /// and a repeated ParameterType makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<StatisticParameter, AwardParameter> awardsDictionary;

        private List<ISubscriber> subscribers = new List<ISubscriber>();

        public string Description { get { return "[Awards] " + this.name; } set { this.name = value; } }

        public List<ISubscriber> Subscribers { get { if (subscribers == null) subscribers = new List<ISubscriber>(); return subscribers; } }

        /// <summary>
        /// Duplicate subscribers are ignored, so each one gets every Event once.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscribers.Contains(subscriber))
                return;
            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            subscribers.Remove(subscriber);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }

        public void Reaction(Message type, params object[] parameters)
        {
            if (type == Message.Result)
            {
                // The list received here is the same object that gets the Experience and Credits
                // items appended on a win.
                var stat = parameters.Get<List<StatisticItem>>(0);
                var isWin = parameters.Get<bool>(0);
                // Losses skip the award step, so the profile is unchanged and the list goes out
                // without the two totals.
                if (isWin)
                    stat = CalculateResultParams(stat, parameters);
                Event(Message.Result, isWin, parameters.Get<BattleResult>(0), stat, parameters.Get<ResultContext>(0));
            }
        }

        private List<StatisticItem> CalculateResultParams(List<StatisticItem> stat, params object[] parameters)
        {
            if (awardsDictionary == null)
            {
                awardsDictionary = new Dictionary<StatisticParameter, AwardParameter>();
                for (int i = 0; i < awards.Length; i++)
                {
                    if (awards[i].ParameterType != StatisticParameter.None)
                        awardsDictionary.Add(awards[i].ParameterType, awards[i]);
                }
            }
            int credits = 0;
            int expa = 0;
            // Statistics without a matching award add nothing. Example: Frags with Value 4 and an
            // award of 10 credits and 5 experience gives 40 credits and 20 experience; Value is
            // cast to int before multiplying.
            for (int i = 0; i < stat.Count; i++)
            {
                AwardParameter aParam = null;
                if (awardsDictionary.TryGetValue(stat[i].Parameter, out aParam))
                {
                    credits += (int)stat[i].Value * aParam.Credits;
                    expa += (int)stat[i].Value * aParam.Experience;
                }
            }
            ExtensionsBase.Instance<IProfile>(StaticType.Profile).AddExpa(expa);
            ExtensionsBase.Instance<IProfile>(StaticType.Profile).Credits += credits;
            stat.Add(new StatisticItem(StatisticParameter.Experience, expa));
            stat.Add(new StatisticItem(StatisticParameter.Credits, credits));
            return stat;
        }

        public bool IsEmpty => false;

        public StaticType StaticType => StaticType.Awards;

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

        private void Start()
        {
            StaticContainer.Get(StaticType.Statistics).AddSubscriber(this);
            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
        }

        private void OnDestroy()
        {
            StaticContainer.Get(StaticType.Statistics).RemoveSubscriber(this);
            DeleteInstance();
        }
    }
}
