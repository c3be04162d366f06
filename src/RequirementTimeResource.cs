/*
 * Cooldown requirement backed by a time-stamp resource: the resource holds the moment of last use,
 * and the requirement is met once seconds have passed since then. Update stamps the resource with
 * the current time, which restarts the cooldown. Check, Left, Count and Text all measure against
 * that stamp using ExtensionMethods.CurrentTime. An empty timeResource name turns the requirement
 * off, so Check returns true and Count returns 0.
 */
using UnityEngine;
using CyreLor;
using System.Collections.Generic;
using System;

namespace CyreLor {
    [Serializable]
    public class RequirementTimeResource : Requirement {
        [SerializeField]
        private string timeResource = String.Empty;
        private DataResource dataResource;

        /// <summary>
        /// Cooldown length, added to the stored stamp by Left and Check and used as the divisor in
        /// Count.
        /// </summary>
        [SerializeField]
        private long seconds = 15;

        [SerializeField]
        private string label = String.Empty;

        public RequirementTimeResource( Dictionary<string, object> dictionary ) : base(dictionary) {
        }

        public string TimeResource {
            get {
                return timeResource;
            }

            set {
                timeResource = value;
            }
        }

        public long Seconds {
            get {
                return seconds;
            }

            set {
                seconds = value;
            }
        }

        public override string RequirementType {
            get {
                return "requirement.timeResource";
            }
        }

        /// <summary>
        /// Remaining seconds. With stamp 100, Seconds 15 and now 110, the result is 5. It turns
        /// negative once the cooldown has passed, and is -1 when no resource is found.
        /// </summary>
        public double Left {
            get {
                return DataResource == null ? -1 : DataResource.Value+Seconds - ExtensionMethods.CurrentTime(); 
            }
        }

        /// <summary>
        /// A null lookup is not cached, so it is retried on each read until the resource exists.
        /// </summary>
        public DataResource DataResource {
            get {
                if (dataResource == null) {
                    dataResource = ExtensionsBase.GetData<DataResource>( ReferenceType.Resources, timeResource);
                }
                return dataResource;
            }
        }
        
        public override string Text( IPayer payer ) {
            if ( DataResource == null) {
                return label.Translate();
            }
            // label is a format string, and its {0} receives the remaining time formatted by
            // ToTime.
            return String.Format(label.Translate(), Left.ToTime());
        }
        
        public override double Count(IPayer payer) {
            if ( timeResource.IsNullOrEmpty() ) {
                return 0;
            }
            if ( DataResource != null ) {
                // Number of whole cooldown periods since the stamp. Both operands are
                // long, so this is integer division before the widening to double. For example, 40
                // elapsed with Seconds 15 gives 2. A Seconds of 0 throws DivideByZeroException.
                return (long)(ExtensionMethods.CurrentTime() - DataResource.Value) / seconds;
            }
            else {
                return 0;
            }
        }
        
        /// <summary>
        /// Strictly after stamp plus seconds. With stamp 100 and seconds 15, time 115 fails and 116
        /// passes. A missing resource fails.
        /// </summary>
        public override bool Check( IPayer payer ) {
            if (timeResource.IsNullOrEmpty()) {
                return true;
            }

            if(DataResource != null) {
                return DataResource.Value + seconds < ExtensionMethods.CurrentTime();
            }
            else {
                return false;
            }
        }
        
        /// <summary>
        /// Does nothing without a resource name or a found resource. Otherwise the stamp becomes
        /// the current time.
        /// </summary>
        public override void Update(IPayer payer) {
            if ( timeResource.IsNullOrEmpty() ) {
                return;
            }
            if ( DataResource != null ) {
                DataResource.Set(ExtensionMethods.CurrentTime());
            }
        }

        public override Dictionary<string, object> Serialize() {
            var dictionary = base.Serialize();
            dictionary["seconds"] = seconds;
            dictionary["timeResource"] = timeResource;
            dictionary["label"] = label;
            return dictionary;
        }

        /// <summary>
        /// Reads the same three keys that Serialize writes, after the base fields.
        /// </summary>
        public override void Deserealize( Dictionary<string, object> dictionary ) {
            base.Deserealize( dictionary );
            seconds = dictionary.Extract<long>("seconds");
            timeResource = dictionary.Extract<string>("timeResource");
            label = dictionary.Extract<string>("label");
        }
    }
}
