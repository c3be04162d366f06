/*
 * Tracks whether a feature has been shown and whether its requirement is met for a payer.
 * Subscribe hooks the feature to the unit whose level matches the requirement, so each unit change
 * calls Send until SetShow marks the feature shown. The show flag round-trips under the "show"
 * key.
 */
namespace CyreLor {

    using System.Collections.Generic;

    public class DataFeature: Data {
        public DataFeature(Dictionary<string, object> data): base(data) { }
        public DataFeature(string id, IReference reference): base(id, reference) { }

        public bool Show { get; set; }
        public void Subscribe() {
            DataUnit unit = null;
            // If no unit exists at the required level, nothing is subscribed and the feature never
            // reacts to unit changes.
            if(!ExtensionsBase.GetDatas<DataUnits>(ReferenceType.Units).ItemsByLevel.TryGetValue(Reference.Requirement.UnitLevel, out unit)) {
                return;
            }
            unit.OnChangedItem += OnChangedUnit;
        }

        private void OnChangedUnit() {
            if(!Show) {
                Send();
            }
        }
        public void SetShow() {
            Show = true;
            Send();
        }
        /// <summary>
        /// Depends only on the requirement check and ignores Show.
        /// </summary>
        public bool Opened(IPayer payer) {
            return Reference.Requirement.Check(payer);
        }
        public ReferenceFeature Reference {
            get { return (ReferenceFeature)base.Reference; }
        }

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();
            dictionary["show"] = Show;
            return dictionary;
        }
        public override void Deserealize(Dictionary<string, object> data) {
            base.Deserealize(data);
            Show = data.Extract<bool>("show");
        }
    }
}
