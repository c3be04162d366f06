/*
 * Turns the player's experience resource into a rank from a rank table ordered by cost. Start
 * subscribes to UI messages, loads the table and extends a short one. ProfileLoaded then hooks the
 * experience resource, so every change runs OnExperienceUpdate. That method recomputes the rank
 * with its progress range and, on a level change after the first, rewards each level gained and
 * announces it.
 */
using CyreLor.UI;
using System.Linq;
using UnityEngine;

namespace CyreLor
{
    public class RankSystem : StaticBehaviour, IRankSystem
    {
        private DataResource resource;
        private ReferenceRanks ranks;
        private IRank current;
        [SerializeField]
        private string expResourceId = "resources.experience";

        public IRank Current => current;

        public IRank GetRank(int index)
        {
            // Clamps the index into the table, so an out-of-range request gives the first or last
            // rank; the table must not be empty.
            if (index < 0)
                index = 0;
            if (index > ranks.Items.Count - 1)
                index = ranks.Items.Count - 1;
            return (IRank)ranks.Items[index];
        }

        public override void Reaction(Message type, object[] parameters)
        {
            switch (type)
            {
                case Message.ProfileLoaded:
                    GetInfo();
                    break;
                case Message.ServerClick:
                    // Clearing current makes the next update adopt the rank silently, with no
                    // rewards and no level-up page.
                    current = null;
                    break;
            }
        }

        public override StaticType StaticType => StaticType.RankSystem;

        void Start()
        {
            StaticType.UI.AddSubscriber(this);
            ranks = ExtensionsBase.GetRefs<ReferenceRanks>(ReferenceType.Ranks);
            InitRanks();
        }

        private void GetInfo()
        {
            resource = ExtensionsBase.GetDatas<DataResources>(ReferenceType.Resources).GetItem<DataResource>(expResourceId);
            // Subscribes to later changes and runs the update once now to set the starting rank.
            resource.OnChangedItem += OnExperienceUpdate;
            OnExperienceUpdate();
        }

        private void InitRanks()
        {


            // With two or three ranks defined, the table is extended to 100 levels, each new rank
            // built by adding the two previous ones, a Fibonacci-like growth, e.g. costs 10 and 20
            // give 30, then 50; the ranks defined are kept and new ones follow them.
            if (ranks.Items.Count < 4 && ranks.Items.Count >= 2)
            {
                var temp = ranks.Items.Convert<ReferenceRank>();
                for (int i = temp.Count; i < 100; i++)
                {
                    var oldOld = temp[i - 2];
                    var old = temp[i - 1];

                    // The summed rank comes from ReferenceRank's + operator, and SetLevel gives it
                    // the 1-based level matching its position.
                    var rank = (oldOld + old);
                    rank.SetLevel(i + 1);
                    temp.Add(rank);
                }

                // The extended list replaces the stored items, so later lookups see all 100 ranks.
                ranks.Save(temp.Convert<ReferenceRank>());
            }
        }

        private IRank RankInit()
        {
            if (resource == null)
                return null;

            var exp = resource.Value;
            var result = GetRank(exp);

            // Levels are 1-based, so the rank's index is Level - 1. Progress runs from the rank's
            // own cost to the next rank's cost, or to its own cost on the last rank; e.g. costs 0,
            // 10 and 20 with 15 experience give rank 2 and a range of 10 to 20 holding 15.
            var index = (int)(result.Level - 1);
            var expStart = result.Cost;
            var expEnd = ((IRank)ranks.Items[index >= ranks.Items.Count - 1 ? index : index + 1]).Cost;
            result.Expa = new Clamper((float)expStart, (float)exp, (float)expEnd);
            return result;
        }

        /// <summary>
        /// Returns the last rank whose next rank still costs more than the experience; if
        /// experience reaches every later cost, the last rank is returned.
        /// </summary>
        public IRank GetRank(double current)
        {
            // Defaults to the last index when no cost exceeds the experience; e.g. costs 0, 10 and
            // 30 with 10 experience stop at index 2 and return index 1.
            var index = ranks.Items.Count - 1;
            for (int i = 1; i < ranks.Items.Count; i++)
            {
                if (((IRank)ranks.Items[i]).Cost > current)
                {
                    index = i - 1;
                    break;
                }
            }

            return GetRank(index);
        }

        private void OnExperienceUpdate()
        {
            var newRank = RankInit();
            // Compares references, and GetRank returns items straight from the table, so an
            // unchanged rank yields the same object.
            if (current != newRank)
            {
                if (current != null)
                {
                    // Rewards every level after the old one up to the new one, e.g. going from
                    // level 2 to level 5 rewards ranks 3, 4 and 5 at indexes 2 to 4.
                    for (long index = current.Level + 1; index <= newRank.Level; index++)
                    {
                        var ra = (ReferenceRank)ranks.Items[(int)index - 1];
                        ra.Reward(Payer);
                    }

                    Event(Message.RankUp, newRank);
                    ExtensionsBase.Instance<IEventsQueue>(StaticType.EventsQueue).AddToQueue(StaticType.UI, Message.RequestPage, true, Page.LevelUp, newRank);
                    System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
                    parameters["level_id"] = newRank.Level;

                    StaticType.Analitycs.Instance<IAnalitycs>().SendEvent("level_unlock", parameters);
                }
                // Adopts the new rank, including the first time, when no rewards are given. An
                // unchanged rank only fires its OnUpdate callback, because RankInit has already
                // refreshed its progress range.
                current = newRank;
            }
            else
                newRank.OnUpdate?.Invoke();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unhooks the experience handler only if GetInfo has run.
            if (resource != null)
                resource.OnChangedItem -= OnExperienceUpdate;

            StaticType.UI.RemoveSubscriber(this);
        }
    }
}
