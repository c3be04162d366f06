/*
 * HUD panel that subscribes to the UI service and reacts to its messages. Timer updates the clock
 * text and re-broadcasts the formatted time to this panel's own subscribers. SetTeamScore writes a
 * score into the matching team's text. Team entries come from the Inspector array and are looked
 * up by team number. Start zeroes every score and subscribes, and OnDestroy unsubscribes.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace CyreLor.UI
{
    [Serializable]
    public class TeamScore
    {
        /// <summary>
        /// Team number used as the key when SetTeamScore messages are looked up.
        /// </summary>
        [SerializeField] private int team;
        public int Team => team;
        [SerializeField] private TextMeshProUGUI text;

        public void SetScore(int score)
        {
            text.text = score.ToString();
        }
    }

    public class BattleInfo : MonoBehaviour, ISubscriber, ISender
    {
        [SerializeField] private TextMeshProUGUI timer;
        [SerializeField] private TeamScore[] teamScores;
        private Dictionary<int, TeamScore> dictionary;
        /// <summary>
        /// Built from teamScores on first use. A repeated team number keeps the later entry. A team
        /// with no entry makes the indexer throw KeyNotFoundException.
        /// </summary>
        private Dictionary<int, TeamScore> Dictionary
        {
            get
            {
                if (dictionary == null)
                {
                    dictionary = new Dictionary<int, TeamScore>();
                    foreach (var t in teamScores)
                    {
                        dictionary[t.Team] = t;
                    }
                }
                return dictionary;
            }
        }

        private List<ISubscriber> subscribers = new List<ISubscriber>();
        /// <summary>
        /// Creates the list if it is null. The other members use the field directly.
        /// </summary>
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscribers.Contains(subscriber)) return;
            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        /// <summary>
        /// Forwards the same parameters array to the subscribers in the order they were added.
        /// </summary>
        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }

        public string Description
        {
            get
            {
                return "BattleInfo";
            }
            // The setter renames the GameObject, while the getter always returns the fixed text.
            set
            { name = value; }
        }

        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.Timer:
                    // Negative times show as zero: for example, -3 becomes 0 before ToTime formats
                    // it.
                    var time = Mathf.Max(0, parameters.Get<int>(0));
                    var timeString = time.ToTime();
                    timer.text = timeString;
                    // Subscribers get the formatted string, not the raw seconds, together with the
                    // game phase read from the same message.
                    Event(Message.BattleTime, timeString, parameters.Get<GamePhase>(0));
                    break;
                case Message.SetTeamScore:
                    var team = parameters.Get<int>(0);
                    var score = parameters.Get<int>(1);
                    Dictionary[team].SetScore(score);
                    break;
            }
        }

        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            var count = teamScores.Length;
            for (int i = 0; i < count; i++)
            {
                // Each score shows 0 until a SetTeamScore message arrives.
                teamScores[i].SetScore(0);
            }
        }

        void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }
    }
}
