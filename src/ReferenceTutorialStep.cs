/*
 * A single tutorial step configured through Unity serialization. It holds a message, a target item
 * and count, a scale, flags for what the step looks for or does, and a step number to save. Its
 * Level is the base Order, which ReferenceTutorialSteps uses as its lookup key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceTutorialStep : ReferenceBase
    {
        [SerializeField]
        private Message message = Message.None;
        [SerializeField]
        private string item;
        [SerializeField]
        private long count = 1;
        [SerializeField]
        private bool getCase;
        [SerializeField]
        private float scale = 1f;
        [SerializeField]
        private bool findUnit;
        [SerializeField]
        private long stepToSave = -1;
        [SerializeField]
        private bool findBox;
        [SerializeField]
        private bool merge;
        [SerializeField]
        private bool putIntoWay;
        /// <summary>
        /// The hand is shown unless a step's data turns it off.
        /// </summary>
        [SerializeField]
        private bool showHand = true;

        public ReferenceTutorialStep()
        {
        }

        /// <summary>
        /// Neither reads the dictionary nor passes it to a base constructor, so a step built here
        /// keeps only its field defaults, such as count 1, scale 1, stepToSave -1 and showHand
        /// true.
        /// </summary>
        public ReferenceTutorialStep(Dictionary<string, object> dictionary)
        {
        }

        public bool ShowHand
        {
            get
            {
                return this.showHand;
            }
        }

        public bool PutIntoWay
        {
            get
            {
                return this.putIntoWay;
            }
        }

        public bool Merge
        {
            get
            {
                return this.merge;
            }
        }

        public long StepToSave
        {
            get
            {
                return this.stepToSave;
            }
        }

        public bool FindUnit
        {
            get
            {
                return this.findUnit;
            }
        }

        public bool FindBox
        {
            get
            {
                return this.findBox;
            }
        }

        public bool GetCase
        {
            get
            {
                return this.getCase;
            }
        }

        public float Scale
        {
            get
            {
                return this.scale;
            }
        }

        /// <summary>
        /// Returns Order, so two steps with the same Order share one Level.
        /// </summary>
        public long Level
        {
            get
            {
                return this.Order;
            }
        }

        public string Item
        {
            get
            {
                return this.item;
            }
        }

        public Message Message
        {
            get
            {
                return this.message;
            }
        }

        public long Count
        {
            get
            {
                return this.count;
            }
        }
    }
}
