/*
 * Describes a randomly offered bonus: its type, a user level requirement, resource and ad prices,
 * settings, a selection weight, a show time and two display strings. Activate applies the bonus;
 * for the gold box type it queues cases in the shared case generator.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor {
    [System.Serializable]
    public class ReferenceRandomBonus : Reference {
        [SerializeField] private RandomBonusType bonusType;

        [SerializeField] private RequirementUserLevel requirement = null;

        [SerializeField] private ReferencePriceResource price = null;
        [SerializeField] private ReferencePriceAds adsPrice = null;
        [SerializeField] private Settings settings = null;

        [SerializeField] private long weight = 1;
        [SerializeField] private long showTime = 15;
        [SerializeField] private string info = "x4";
        [SerializeField] private string title = "label_golden_box";

        public ReferenceRandomBonus(Dictionary<string, object> dictionary) : base(dictionary) { }

        public string Info { get { return info; } }
        public string Title { get { return title; } }
        public long Weight { get { return weight; } }
        public long ShowTime { get { return showTime; } }
        public IPrice Price { get { return price; } }
        public IPrice AdsPrice { get { return adsPrice; } }

        public RandomBonusType BonusType { get { return bonusType; } }

        public void Activate() {
            switch (BonusType) {
                case RandomBonusType.GoldBox:
                    // Queues one case per unit of the Count setting's current value, each through
                    // a separate AddToQueue(1) call. A current value of 3 gives three calls, and 0
                    // or less gives none. Other bonus types do nothing.
                    for (int i = 0; i < settings[SettingName.Count].current; i++) {
                        StaticType.CaseGenerator.Instance<ICaseGenerator>().AddToQueue(1);
                    }
                    break;
            }
        }

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();

            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
        }
    }
}
