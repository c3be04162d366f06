/*
 * Holds a tower hero's reference data, which is mainly the list of grades. The grades are stored
 * under the "grades" key and read back from it. Deserialization reuses an existing grades object,
 * for example one set in the inspector, and builds a new one only when none exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace CyreLor
{
    [Serializable]
    public class ReferenceTowerHero : Reference
    {
        [SerializeField]
        private ReferenceTowerGradesHero grades;

        public ReferenceTowerHero(Dictionary<string, object> dictionary) : base(dictionary) { }

        public ReferenceTowerGradesHero Grades => grades;
        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> result = base.Serialize();
            result["grades"] = grades.Serialize();
            return result;
        }

        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
            // A missing grades object is built from the dictionary. An existing one is refilled in
            // place, so other objects holding it see the new data.
            if (grades == null)
            {
                grades = new ReferenceTowerGradesHero(dictionary.Extract<Dictionary<string, object>>("grades"));
            }
            else
            {
                grades.Deserealize(dictionary.Extract<Dictionary<string, object>>("grades"));
            }
        }
    }
}
