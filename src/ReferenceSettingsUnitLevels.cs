/*
 * Configures how generated cases pick a unit level. Each settings entry holds a maximum unit
 * level, a timer, a fast buy level, on/off switches and two weighted tables of level entries, one
 * for usual cases and one for gold cases. Generate picks one table entry at random in proportion
 * to its weight. The collection looks settings entries up by their maximum unit level.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor {
    [System.Serializable]
    public class CaseItemGenerationSettings : Reference {
        [SerializeField] private long level = 1;
        [SerializeField] private long weight = 1;

        public CaseItemGenerationSettings(Dictionary<string, object> dictionary) : base(dictionary) { }

        public long Level { get { return level; } }
        public long Weight { get { return weight; } }
        public override Dictionary<string, object> Serialize() {
            var result = base.Serialize();
            result["level"] = level;
            result["weight"] = weight;
            return result;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
            level = dictionary.Extract<long>("level");
            weight = dictionary.Extract<long>("weight");
            // Name and Id are both replaced with a label built from level and weight, so level 2
            // with weight 5 gives "Unit 2 = 5". Entries with equal level and weight therefore
            // share an Id.
            Name = string.Format("Unit {0} = {1}", level, weight);
            Id = string.Format("Unit {0} = {1}", level, weight);
        }
    }
    
    [System.Serializable]
    public class ReferenceSettingsUnitLevel : Reference {
        [SerializeField] private CaseItemGenerationSettings[] casesUsual = null;
        [SerializeField] private CaseItemGenerationSettings[] casesGold = null;
        [SerializeField] private long maxUnitLevel = 1;
        [SerializeField] private long usualTimer = 20;
        [SerializeField] private long fastBuyLevel = 1;
        [SerializeField] private bool generatorActive = true;
        [SerializeField] private bool randomBonusActive = true;

        public ReferenceSettingsUnitLevel() { }

        public ReferenceSettingsUnitLevel(Dictionary<string, object> dictionary) : base(dictionary) { }

        public bool GeneratorEnabled { get{ return generatorActive; } }

        public bool RandomBonusEnabled { get { return randomBonusActive; } }

        public override Dictionary<string, object> Serialize() {
            // Both case arrays must be set here. The on/off switches are not written.
            var result = base.Serialize();
            result["maxUnitLevel"] = maxUnitLevel;
            result["usualTimer"] = usualTimer;
            result["fastBuyLevel"] = fastBuyLevel;
            var usualCases = new object[casesUsual.Length];
            for (int i = 0; i < casesUsual.Length; i++) {
                usualCases[i] = casesUsual[i].Serialize();
            }
            result["casesUsual"] = usualCases;
            var goldCases = new object[casesGold.Length];
            for (int i = 0; i < casesGold.Length; i++) {
                goldCases[i] = casesGold[i].Serialize();
            }
            result["casesGold"] = goldCases;
            return result;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
            maxUnitLevel = dictionary.Extract<long>("maxUnitLevel");
            usualTimer = dictionary.Extract<long>("usualTimer");
            fastBuyLevel = dictionary.Extract<long>("fastBuyLevel");

            var goldCases = dictionary.Extract<List<object>>("casesGold");
            // Fills the existing array entries in place. The incoming array must be no longer than
            // the stored one, or indexing runs past its end. A new entry builds its arrays.
            if (casesGold == null) casesGold = goldCases.ConvertAll(c => new CaseItemGenerationSettings((Dictionary<string, object>)c)).ToArray();
            for (int i = 0; i < goldCases.Count; i++) {
                casesGold[i].Deserealize((Dictionary<string, object>)goldCases[i]);
            }

            // The usual table is filled the same way as the gold one.
            var usualCases = dictionary.Extract<List<object>>("casesUsual");
            if (casesUsual == null) casesUsual = usualCases.ConvertAll(c => new CaseItemGenerationSettings((Dictionary<string, object>)c)).ToArray();
            for (int i = 0; i < usualCases.Count; i++) {
                casesUsual[i].Deserealize((Dictionary<string, object>)usualCases[i]);
            }
        }

        /// <summary>
        /// Level is the maximum unit level, which is the key used by ItemsByLevel.
        /// </summary>
        public long Level { get { return maxUnitLevel;} }
        public long FastBuyLevel { get { return fastBuyLevel; } }
        public long UsualTimer { get { return usualTimer; } }

        public CaseItemGenerationSettings Generate (bool gold) {
            var cases = gold ? casesGold : casesUsual;
            // Weighted pick: sum the weights, draw a float in [0, total], then subtract weights in
            // order and return the first entry where the remainder falls to or below the draw.
            // Weights 1 and 3 give a total of 4. A draw of 2.5 leaves remainders 3 then 0 and
            // returns the second entry. A draw of 3.5 returns the first, so the first wins on
            // draws in [3, 4], a quarter of the range.
            long totalWeight = 0;
            foreach (var casee in cases) {
                totalWeight += casee.Weight;
            }
            float randomWeight = UnityEngine.Random.Range(0f, totalWeight);
            foreach (var casee in cases) {
                totalWeight -= casee.Weight;
                if (totalWeight <= randomWeight)
                    return casee;
            }
            // This line is reached only for an empty table, which returns null. A nonempty table
            // always returns inside the loop, since the last remainder is 0.
            return cases.Length > 0 ? cases[0] : null;
        }
    }

    [System.Serializable]
    public class ReferenceSettingsUnitLevels : ReferenceCollection {
        [SerializeField] private List<ReferenceSettingsUnitLevel> items = null;

        public ReferenceSettingsUnitLevels() { }

        public override List<IReference> Items { get { return items.Convert<ReferenceSettingsUnitLevel>(); } }

        private Dictionary<long, ReferenceSettingsUnitLevel> itemsByLevel;
        public Dictionary<long, ReferenceSettingsUnitLevel> ItemsByLevel { get {
                if (itemsByLevel == null) {
                    itemsByLevel = new Dictionary<long, ReferenceSettingsUnitLevel>();
                    // When entries share a maximum unit level, the last one stays in the map. The
                    // map is kept once built, and Save does not clear it.
                    foreach (var item in items) {
                        itemsByLevel[item.Level] = item;
                    }
                }
                return itemsByLevel;
            } }

        public override void Save(List<IReference> list) {
            items = list.Convert<ReferenceSettingsUnitLevel>();
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary) {
            return new ReferenceSettingsUnitLevel(dictionary);
        }
    }

}
