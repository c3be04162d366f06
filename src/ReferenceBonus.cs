/*
 * Describes bonus references: timed bonuses with a resource or ad price, and permanent bonuses
 * that step through graded levels, each grade with its own price, settings and percent
 * description. Loading a permanent bonus fills its grade collection from the "grades"
 * sub-dictionary, then gives each grade a fallback name and description key derived from the bonus
 * Id. Grades read their translated name and description through string formatting, so a grade
 * needs at least one setting before its description is read. Grades can also be looked up by
 * level.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor {
    [System.Serializable]
    public class ReferenceBonus : Reference {   
        public ReferenceBonus(Dictionary<string, object> dictionary) : base(dictionary) {}
        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();

            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
        }
    }

    [System.Serializable]
    public class ReferenceTimeBonus : ReferenceBonus {
        /// <summary>
        /// The resource price is typed concretely here but is exposed only through IPrice.
        /// </summary>
        [SerializeField] private ReferencePriceResource price = null;
        [SerializeField] private ReferencePriceAds adsPrice = null;
        [SerializeField] private Settings settings = null;


        public ReferenceTimeBonus(Dictionary<string, object> dictionary) : base(dictionary) {}
        public IPrice Price { get { return price ; } }
        public ReferencePriceAds AdsPrice { get { return adsPrice; } }
        public Settings Settings { get { return settings; } }

        /// <summary>
        /// Adds no keys of its own to the base dictionary.
        /// </summary>
        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();
            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
        }
    }

    [System.Serializable]
    public class ReferenceBonusGrade : Reference {
        [SerializeField] private long level;
        [SerializeField] private string description = "description";
        [SerializeField] private Settings settings = null;
        [SerializeField] private ReferencePriceResource price = null;

        public ReferenceBonusGrade(Dictionary<string, object> dictionary) : base(dictionary) { }
        public long Level { get { return level; } }
        public Settings Settings { get { return settings; } }
        public ReferencePriceResource Price { get { return price; } }

        /// <summary>
        /// Translates the stored name and puts Level into its first placeholder, so a translation
        /// "Speed {0}" with Level 2 reads "Speed 2". The setter passes the raw key to the base.
        /// </summary>
        public override string Name {
            get { return string.Format(base.Name.Translate(), Level); }
            set { base.Name = value ; }
        }

        public string Description {
            // Formats the translated text with the first setting shown as a percent. Settings must
            // be non-null with at least one item, and that item must be a Setting, or this throws.
            get { return string.Format(description.Translate(), ((Setting)settings.Items[0]).ToPercent() ); }
            set { description = value; }
        }

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();
            dictionary["grade"] = level;
            dictionary["description"] = description;
            // Price and settings must both be set, because both are serialized unconditionally.
            dictionary["price"] = price.Serialize();
            dictionary["settings"] = settings.Serialize();
            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
            level = dictionary.Extract<long>("grade");
            description = dictionary.Extract<string>("description"); 
            // An existing price object is loaded in place, so the same instance stays referenced.
            if (price == null) {
                price = new ReferencePriceResource(dictionary.Extract<Dictionary<string, object>>("price"));
            } else {
                price.Deserealize(dictionary.Extract<Dictionary<string, object>>("price"));
            }
            // An empty category falls back to "shop_others".
            if (price.Category.IsNullOrEmpty()) {
                price.Category = "shop_others";
            }
            
            
            if (settings == null) {
                settings = new Settings(dictionary.Extract<Dictionary<string, object>>("settings"));
            } else {
                settings.Deserealize(dictionary.Extract<Dictionary<string, object>>("settings"));
            }

            // The icon path is rebuilt on each load from the Id with dots turned into underscores,
            // so Id "a.b" gives "UI/Icons/PermanentBonuses/a_b_icon".
            Icon = "UI/Icons/PermanentBonuses/" + Id.Replace(".", "_") + "_icon";
        }
    }

    [System.Serializable]
    public class ReferenceBonusGrades : ReferenceCollection {
        [SerializeField] private List<ReferenceBonusGrade> items = null;

        public override List<IReference> Items { get { return items.Convert<ReferenceBonusGrade>(); } }
        public override void Save(List<IReference> list) {
            items = list.Convert<ReferenceBonusGrade>();
        }

        /// <summary>
        /// This level lookup is built on the first read of ItemsByLevel.
        /// </summary>
        private Dictionary<long, ReferenceBonusGrade> itemsByLevel;
        public Dictionary<long, ReferenceBonusGrade> ItemsByLevel {
            get {
                if (itemsByLevel == null) {
                    itemsByLevel = new Dictionary<long, ReferenceBonusGrade>();
                    // When grades share a Level, the last one stays in the map. The map is kept
                    // once built, and Save replaces items without clearing it.
                    foreach (var item in items) {
                        itemsByLevel[item.Level] = item;
                    }
                }
                return itemsByLevel; 
            }
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary) {
            return new ReferenceBonusGrade(dictionary);
        }
    }

    [System.Serializable]
    public class ReferencePermanentBonus : ReferenceBonus {
        [SerializeField] private ReferenceBonusGrades grades = null;
        [SerializeField] private BonusPlace place = BonusPlace.Shop;

        public ReferencePermanentBonus(Dictionary<string, object> dictionary) : base(dictionary) { }
        public ReferenceBonusGrades Grades { get { return grades; } }
        public BonusPlace Place { get { return place; } }

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();
            // Place is stored as its numeric enum value and cast back on load.
            dictionary["place"] = (long)place;
            dictionary["grades"] = grades.Serialize();
            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
            place = (BonusPlace)dictionary.Extract<long>("place");
            if (grades == null) {
                grades = new ReferenceBonusGrades();
            }
            grades.Deserealize(dictionary.Extract<Dictionary<string, object>>("grades"));

            // This runs after the grades load, so it sees the final grade list. Empty names and
            // descriptions get keys built from this bonus's Id, so Id "x" gives "x.name" and
            // "x.description". Reading Description here formats it, so each grade needs its
            // settings loaded by this point.
            foreach (ReferenceBonusGrade grade in grades.Items) {
                if (grade.Name.IsNullOrEmpty()) {
                    grade.Name = Id + ".name";
                }
                if (grade.Description.IsNullOrEmpty()) {
                    grade.Description = Id + ".description";
                }
            }
        }
    }

    [System.Serializable]
    public class ReferencePermanentBonuses : ReferenceCollection {
        [SerializeField] private List<ReferencePermanentBonus> items = null;

        public ReferencePermanentBonuses() { }

        public override List<IReference> Items { get { return items.Convert<ReferencePermanentBonus>(); } }

        public override void Save(List<IReference> list) {
            items = list.Convert<ReferencePermanentBonus>();
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary) {
            return new ReferencePermanentBonus(dictionary);
        }
    }

    [System.Serializable]
    public class ReferenceTimeBonuses : ReferenceCollection {
        [SerializeField] private List<ReferenceTimeBonus> items = null;
        
        public ReferenceTimeBonuses() {}

        public override List<IReference> Items { get { return items.Convert<ReferenceTimeBonus>(); } }

        public override IReference CreateItem(Dictionary<string, object> dictionary) {
            return new ReferenceTimeBonus(dictionary);
        }
    }
}
