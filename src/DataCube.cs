/*
 * Holds the saved state of one cube: whether it is the one in use, stored under the "used" key
 * next to the base Data fields. SetUse changes that flag and then calls Send.
 */
namespace CyreLor {

    using System.Collections.Generic;

    public class DataCube: Data {
        public DataCube(Dictionary<string, object> data): base(data) { }
        public DataCube(string id, IReference reference): base(id, reference) {
            // A new cube starts in use only when its reference is marked as the default.
            Used = Reference.IsDefault;
        }

        public bool Used { get; set; }

        public void SetUse(bool value) {
            Used = value;
            Send();
        }

        public ReferenceCube Reference {
            get { return (ReferenceCube)base.Reference; }
        }

       
        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();
            dictionary["used"] = Used;
            return dictionary;
        }
        public override void Deserealize(Dictionary<string, object> data) {
            base.Deserealize(data);
            Used = data.Extract<bool>("used");
        }
    }
}
