/*
 * Defines resource references, each with a default amount, visibility, a page to open on click and
 * a UI item type. The ReferenceResources collection also carries two string filter lists. Resource
 * fields round-trip through dictionaries, with the two enums stored as long values and cast back
 * on read. The filters are reachable only through Unity serialization and their getters.
 */
namespace CyreLor {

    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    public class ReferenceResource: Reference {
        [SerializeField]
        private long defaultValue;
        [SerializeField]
        private Page pageOnClick;

        /// <summary>
        /// Resources are visible by default. IsVisible is virtual, so a subclass can change the
        /// rule.
        /// </summary>
        [SerializeField]
        private bool isVisible = true;


		[SerializeField]
        private UIItemType itemType = UIItemType.ItemResource;

        public ReferenceResource(Dictionary<string, object> dictionary): base(dictionary) {

        }
        public UIItemType ItemType {
            get { return itemType; }
        }


        public Page PageOnClick {
            get { return pageOnClick; }
        }

    
        public virtual bool IsVisible {
            get { return isVisible; }
        }

        public long DefaultValue {
            get { return defaultValue; }
        }

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();
            dictionary["defaultValue"] = defaultValue;
            dictionary["isVisible"] = isVisible;
            // Enums are widened to long, so reading them back depends on the numeric values of
            // Page and UIItemType staying the same.
            dictionary["pageOnClick"] = (long)pageOnClick;
            dictionary["itemType"] = (long)itemType;
            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
            defaultValue = dictionary.Extract<long>("defaultValue");
            isVisible = dictionary.Extract<bool>("isVisible");
            pageOnClick = (Page)dictionary.Extract<long>("pageOnClick");
            itemType = (UIItemType)dictionary.Extract<long>("itemType");
        }
    }

    [System.Serializable]
    public class ReferenceResources: ReferenceCollection {
        [SerializeField]
        List<string> defaultFilter;
        [SerializeField]
        List<string> filterShops;
        [SerializeField]
        List<ReferenceResource> items;
        public ReferenceResources() { }
        public List<string> FilterShops {
            get { return filterShops; }
        }

        public List<string> DefaultFilter {
            get { return defaultFilter; }
        }
        public override List<IReference> Items {
            get { return items.Convert(); }
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary) {
            return new ReferenceResource(dictionary);
        }

        public override void Save(List<IReference> list) {
            // Save replaces the stored resource list and leaves both filter lists as they are.
            items = list.Convert<ReferenceResource>();
        }
    }
}
