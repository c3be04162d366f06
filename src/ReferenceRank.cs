/*
 * Defines a player rank: its level, its experience cost and its level-up rewards, which may be
 * universal resource rewards, a slot reward and a spawn reward. Loading sorts the "rewards"
 * entries by price type into those three places, marks each with the "level_up" category, and
 * recomputes the cost for levels above one. Rewards gives only the nonzero rewards for paying out,
 * while RewardsSerialize gives the full set for saving, padded with zero gold and gems entries.
 * The + operator derives the next rank by cloning a template rank and scaling the cost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor {
    [System.Serializable]
    public class ReferenceRank : Reference , IRank {
        [SerializeField] private long level = 1;
        [SerializeField] private double exp = -1;
        [SerializeField] List<ReferenceRewardUniversal> rewardResources = null;
        [SerializeField] ReferenceRewardSpawn referenceRewardSpawn;
        [SerializeField] ReferenceRewardSlot referenceRewardSlot;
        [NonSerialized] ReferencePrices rewards;

        public ReferenceRank() : base() {}
        public ReferenceRank(Dictionary<string, object> dictionary) : base(dictionary) {}

        public Action OnUpdate { get; set; }
        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();
            dictionary["level"] = level;
            dictionary["cost"] = exp;
            dictionary["rewards"] = RewardsSerialize.Serialize();
            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
            level   = dictionary.Extract<long>("level");
            // A level of 1 keeps the "cost" read from the dictionary; higher levels replace it
            // with the formula below.
            exp = dictionary.Extract<double>("cost");

            if( level > 1 ) {
                exp = 0;
                // Sums, for i from 0 to level-1, the truncated value of 10*1.1385^(i+1), times i,
                // times 100. The i=0 term is always 0. Level 2 gives 12*1*100 = 1200, and level 3
                // adds 14*2*100 = 2800, for 4000.
                for (int i = 0; i < level; i++)
                    exp += (long)(10 * Mathf.Pow(1.1385f, (i+1))) * i * 100;
            }

            var references = new ReferencePrices();
            references.Deserealize(dictionary.Extract<Dictionary<string, object>>("rewards"));

            if (rewardResources == null) {
                rewardResources = new List<ReferenceRewardUniversal>();
            } else {
                // Starting from an empty list means only the rewards in this dictionary remain.
                rewardResources.Clear();
            }

            foreach (var item in references.Items) {
                if (item == null) continue;
                switch (((ReferencePrice)item).PriceType) {
                    case "reward.universal":
                        var found = false;
                        // Because the list was just cleared, a match here means the same Id
                        // appeared earlier in this dictionary. A later entry with a positive
                        // amount replaces that earlier one in place.
                        for (int i = 0; i < rewardResources.Count; i++) {
                            if (rewardResources[i].Id == item.Id && ((ReferenceRewardUniversal)item).Amount > 0) {
                                rewardResources[i] = (ReferenceRewardUniversal)item;
                                rewardResources[i].Category = "level_up";
                                found = true;
                                break;
                            }
                        }
                        if (!found) {
                            // An entry not placed above is dropped when its amount is 0 and
                            // appended otherwise.
                            if (((ReferenceRewardUniversal)item).Amount == 0) {
                                break;
                            }
                            rewardResources.Add((ReferenceRewardUniversal)item);
                            ((ReferenceRewardUniversal)item).Category = "level_up";
                        }
                        break;
                    case "reward.slot":
                        // A later slot or spawn entry overwrites an earlier one of the same type.
                        // If this dictionary has none, the previous value is kept.
                        referenceRewardSlot = (ReferenceRewardSlot)item;
                        referenceRewardSlot.Category = "level_up";
                        break;
                    case "reward.spawn":
                        referenceRewardSpawn = (ReferenceRewardSpawn)item;
                        referenceRewardSpawn.Category = "level_up";
                        break;
                    default:
                        break;
                }
            }
        }

        public ReferencePrices Rewards {
            get {
                // The set is built on the first read and the same instance is returned afterwards.
                // It leaves out entries with no resource id or a zero amount, and slot and spawn
                // rewards with a zero amount.
                if (rewards == null) {
                    var list = new List<ReferencePrice>();
                    if (rewardResources != null) {
                        foreach (var item in rewardResources) {
                            if (item.ResourceId.IsNullOrEmpty()) continue;
                            if (item.Amount == 0) continue;
                            list.Add(item);    
                        }
                    }
                    
                    if (referenceRewardSlot != null && referenceRewardSlot.Amount != 0) {
                        list.Add(referenceRewardSlot);
                    }

                    if (referenceRewardSpawn != null && referenceRewardSpawn.Amount != 0) {
                        list.Add(referenceRewardSpawn);
                    }

                    rewards = new ReferencePrices();
                    rewards.SetList(list);
                }
                return rewards;
            }
        }

        public  ReferencePrices RewardsSerialize {
            get {
                ReferencePrices referencePrices = null;
                // The local is always null here, so every read builds a new collection.
                if (referencePrices == null) {
                    var list = new List<ReferencePrice>();
                    if (rewardResources != null) {
                        bool gold = false;
                        bool gems = false;
                        foreach (var item in rewardResources) {
                            if (item.ResourceId.IsNullOrEmpty()) continue;

                            if (item.ResourceId == "resources.gold") gold = true;
                            if (item.ResourceId == "resources.gems") gems = true;

                            list.Add(item);
                        }
                        // When missing, gold is put first and gems last, each as a zero-amount
                        // placeholder whose Id comes from this rank's Id; Id "r" gives
                        // "r.rewardResources.gold". This padding happens only when rewardResources
                        // is not null.
                        if(!gold) {
                            var ddd = new Dictionary<string, object>();
                            ddd["id"] = Id + ".rewardResources.gold";
                            ddd["type"] = 5L;
                            ddd["resourceType"] = 1L;
                            ddd["resourceId"] = "resources.gold";
                            ddd["amount"] = 0.0;
                            ddd["priceType"] = "reward.resource";
                            ddd["icon"] = string.Empty;
                            list.Insert(0, new ReferenceRewardUniversal(ddd));
                        }
                        if(!gems) {
                            var ddd = new Dictionary<string, object>();
                            ddd["id"] = Id + ".rewardResources.gems";
                            ddd["type"] = 5L;
                            ddd["resourceType"] = 1L;
                            ddd["resourceId"] = "resources.gems";
                            ddd["amount"] = 0.0;
                            ddd["priceType"] = "reward.resource";
                            ddd["icon"] = string.Empty;
                            list.Add(new ReferenceRewardUniversal(ddd));
                        }
                    }
                   
                    // Slot and spawn rewards are saved whenever they are present, even at a zero
                    // amount.
                    if (referenceRewardSlot != null) {
                        list.Add(referenceRewardSlot);
                    }

                    if (referenceRewardSpawn != null) {
                        list.Add(referenceRewardSpawn);
                    }
                    
                    referencePrices = new ReferencePrices();
                    referencePrices.SetList(list);
                }
                return referencePrices;
            }
        }

        public Sprite IconSprite { get; private set; }

        public double Cost { get { return exp; } private set { exp = value; } }
        public Clamper Expa { get; set; }
        public long Level { get { return level; } set { level = value; } }

        public void Reward(IPayer payer) {
            Rewards.Pay(payer);
        }

        public void SetLevel(long level) {
            Level = level;
            Name = level.ToString();
        }

        public ReferenceRank Clone() {
            var newRank = new ReferenceRank(Serialize());
            return newRank;
        }

        public static ReferenceRank operator +(ReferenceRank left, ReferenceRank right) {
            // The new rank takes its data from left but its level and cost from right. Level
            // becomes right.Level+1, and cost becomes right.Cost*1.45 truncated to an int. A right
            // rank at level 3 with cost 4000 gives level 4, cost 5800, name "4" and Id
            // "ranks.004"; level 12 would give "ranks.0012".
            var newRank = left.Clone();

            newRank.SetLevel(right.Level + 1);
            newRank.Cost = (int)(right.Cost * 1.45f);
            newRank.Name = newRank.Level.ToString();
            newRank.Id = "ranks.00" + newRank.Level;
            return newRank;
        }
    }
}
