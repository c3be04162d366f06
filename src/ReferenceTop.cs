/*
 * Defines a reference whose score is read from a data entry chosen by reference type and id,
 * defaulting to the gold resource. Both settings are written to and read from the dictionary form,
 * and a collection creates one ReferenceTop per dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{

    [System.Serializable]
    public class ReferenceTop : ReferenceBase
    {
        public ReferenceTop (Dictionary<string, object> dictionary) : base(dictionary)
        {
        }

        /// <summary>
        /// Stored in dictionary form as a long; the default is Resources.
        /// </summary>
        [SerializeField]
        private ReferenceType scoreReferenceType = ReferenceType.Resources;

        [SerializeField]
        private string scoreReferenceId = "resources.gold";

        /// <summary>
        /// Resolved on every access with no caching, so it always reflects the current data for the
        /// configured type and id.
        /// </summary>
        public Data DataScore
        {
            get
            {
                return this.ScoreReferenceType.GetData<Data> (this.ScoreReferenceId);
            }
        }

        public ReferenceType ScoreReferenceType
        {
            get
            {
                return this.scoreReferenceType;
            }
        }

        public string ScoreReferenceId
        {
            get
            {
                return this.scoreReferenceId;
            }
        }

        public override Dictionary<string, object> Serialize ()
        {
            Dictionary<string, object> dictionary = base.Serialize ();

            dictionary ["scoreReferenceType"] = (long)this.scoreReferenceType;
            dictionary ["scoreReferenceId"] = this.scoreReferenceId;

            return dictionary;
        }

        public override void Deserealize (Dictionary<string, object> dictionary)
        {
            base.Deserealize (dictionary);
            // The stored long is cast back to ReferenceType, matching the cast in Serialize.
            this.scoreReferenceType = (ReferenceType)dictionary.Extract<long> ("scoreReferenceType");
            this.scoreReferenceId = dictionary.Extract<string> ("scoreReferenceId");
        }
    }

    [System.Serializable]
    public class ReferenceTops : ReferenceCollection
    {
        [SerializeField]
        private List<ReferenceTop> items;

        public override List<IReference> Items
        {
            get
            {
                return this.items.Convert<IReference> ();
            }
        }

        /// <summary>
        /// Each dictionary becomes one ReferenceTop.
        /// </summary>
        public override IReference CreateItem (Dictionary<string, object> dictionary)
        {
            return new ReferenceTop (dictionary);
        }

        public override void Save (List<IReference> list)
        {
            items = list.Convert<ReferenceTop> ();
        }

    }
}
