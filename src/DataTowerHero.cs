/*
 * Stores a tower hero's level and maps it onto the reference's list of grades. The grade index is
 * the level clamped to the last grade. Upgrade charges the current grade's price and adds one
 * level. Reward adds the price amount to the level without clamping it.
 */
using System.Collections.Generic;
using CyreLor;
using UnityEngine;

namespace CyreLor
{
    public class DataTowerHero : Data
    {
        DataPurchase dataPurchase;

        public DataTowerHero(string id, IReference reference) : base(id, reference){ }

        public DataTowerHero(Dictionary<string, object> data) : base(data) { }

        public long Level { get; set; }

        /// <summary>
        /// True once the grade's Order reaches the last index. This relies on each grade's Order
        /// matching its position in the list.
        /// </summary>
        public bool Max => CurrentGrade.Order >= Reference.Grades.Items.Count - 1;

        public ReferenceTowerGradeHero CurrentGrade
        {
            get
            {
                // Clamps the level to the last index. With 4 grades and Level 7, grade 3 is used.
                int level = (int)Mathf.Min(Reference.Grades.Items.Count - 1, Level);
                return (ReferenceTowerGradeHero)Reference.Grades.Items[level];
            }
        }
        
        public override bool Reward(IPrice price, IPayer payer)
        {
            // No upper bound here. A reward can push Level past the last index, and CurrentGrade
            // then clamps it.
            Level += (long)price.GetAmount(payer);
            Send();
            return base.Reward(price, payer);
        }

        public new ReferenceTowerHero Reference => (ReferenceTowerHero)base.Reference;

        public bool Upgrade(IPayer payer)
        {
            // Refused once Level reaches the last index. Past it CurrentGrade stays clamped,
            // so a further rise would not change the grade.
            if (Level >= Reference.Grades.Items.Count - 1)
            {
                return false;
            }
            // Payment comes before the level rise, so a failed payment leaves Level unchanged and
            // sends no change.
            if (!CurrentGrade.Price.Pay(payer))
            {
                return false;
            }
            Level++;
            Send();
            return true;
        }

        /// <summary>
        /// The level is saved and restored under the "level" key.
        /// </summary>
        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            Level = data.Extract<long>("level");
        }

        public override Dictionary<string, object> Serialize()
        {
            var result = base.Serialize();
            result["level"] = Level;
            return result;
        }
    }
}
