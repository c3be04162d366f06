using UnityEngine;
using System.Collections.Generic;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceWeapon : Reference, IWeaponEntity
    {
        [SerializeField]
        private Settings settings = default(Settings);
        [SerializeField]
        private ReferencePriceResource price = default(ReferencePriceResource);
        [SerializeField]
        private bool defaultState = default(bool);
        [SerializeField]
        private WeaponClass weaponClass = WeaponClass.AssaultRifle;
        [SerializeField]
        private WeaponSlot weaponSlot = WeaponSlot.Primary;

        public bool DefaultState
        {
            get
            {
                return this.defaultState;
            }
        }

        public IPrice Price
        {
            get
            {
                return this.price;
            }
        }

        public WeaponClass WeaponClass
        {
            get
            {
                return this.weaponClass;
            }
        }

        public WeaponSlot Slot
        {
            get
            {
                return this.weaponSlot;
            }
        }

        public Settings Settings
        {
            get
            {
                return this.settings;
            }
        }

        public string Subfolder { get; set; }

        /// <summary>
        /// The base and battle prefabs both resolve to the same Prefab.
        /// </summary>
        public string PrefabBase
        {
            get
            {
                return this.Prefab;
            }
        }

        public string PrefabBattle
        {
            get
            {
                return this.Prefab;
            }
        }

        public int ID { get; set; }

        public string Description { get; set; }

        public ReferenceWeapon ()
        {
        }

        public ReferenceWeapon (Dictionary<string, object> dictionary) : base (dictionary)
        {
        }

        public UIItemType ItemType { get; set; }

        public override void Deserealize (Dictionary<string, object> dictionary)
        {
            base.Deserealize (dictionary);
            defaultState = dictionary.Extract<bool> ("defaultState");
            weaponClass = (WeaponClass)dictionary.Extract<long> ("weaponClass");
            weaponSlot = (WeaponSlot)dictionary.Extract<long> ("weaponSlot");
            price = new ReferencePriceResource (dictionary.Extract<Dictionary<string, object>> ("price"));
            settings = new Settings (dictionary.Extract<Dictionary<string, object>> ("settings"));
        }

        /// <summary>
        /// Class, slot, price, default state and settings go with the reference's own fields, so a
        /// weapon made from the dictionary matches the one it came from.
        /// </summary>
        public override Dictionary<string, object> Serialize ()
        {
            Dictionary<string, object> dictionary = base.Serialize ();
            dictionary["defaultState"] = defaultState;
            dictionary["weaponClass"] = (long)weaponClass;
            dictionary["weaponSlot"] = (long)weaponSlot;
            dictionary["price"] = price.Serialize ();
            dictionary["settings"] = settings.Serialize ();

            return dictionary;
        }
    }

    [System.Serializable]
    public class ReferenceWeapons : ReferenceCollection
    {
        [SerializeField]
        private List<ReferenceWeapon> items;

        public override List<IReference> Items
        {
            get
            {
                return this.items.Convert<IReference> ();
            }
        }

        /// <summary>
        /// Creates weapons from their saved dictionaries.
        /// </summary>
        public override IReference CreateItem (Dictionary<string, object> dictionary)
        {
            return new ReferenceWeapon (dictionary);
        }

        public override void Save (List<IReference> list)
        {
            this.items = list.Convert<ReferenceWeapon> ();
        }

    }
}
