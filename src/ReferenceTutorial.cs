/*
 * A tutorial reference that owns its steps; Deserealize builds the step collection from the nested
 * "steps" dictionary.
 */
using System.Collections.Generic;
using UnityEngine;


namespace CyreLor
{
    [System.Serializable]
    public class ReferenceTutorial : ReferenceBase
    {
        [SerializeField] 
        private ReferenceTutorialSteps steps;

        public ReferenceTutorial(Dictionary<string, object> dictionary) : base(dictionary)
        {
        }

        public ReferenceTutorial()
        {
        }

        public ReferenceTutorialSteps Steps
        {
            get
            {
                return this.steps;
            }
        }

        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
            // Replaces any existing steps with a new collection built from the nested dictionary;
            // no Serialize override writes the steps back.
            this.steps = new ReferenceTutorialSteps(dictionary.Extract<Dictionary<string, object>>("steps"));
        }
    }
}
