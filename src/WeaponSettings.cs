/*
 * Weapon description holding an id, class, icon name, animator controller and a Settings bundle.
 * Load overwrites the id, class and settings from a parsed dictionary and leaves the name, icon
 * and controller unchanged. The icon sprite is fetched from the weapon textures asset bundle on
 * first access and cached.
 */
using CyreLor;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary> Настройки оружия </summary>
    [Serializable]
    public class WeaponSettings : IWeaponData
    {
        [SerializeField] private RuntimeAnimatorController animatorController;

        [SerializeField] private Settings settings;
        /// <summary>
        /// Not serialized; filled on the first IconSprite read.
        /// </summary>
        private Sprite iconSprite = null;

        [SerializeField] private string name = string.Empty;
        /// <summary>
        /// Stays −1 until Load assigns the stored id.
        /// </summary>
        [SerializeField] private int id = -1;
        [SerializeField] private WeaponClass weaponClass = WeaponClass.AssaultRifle;
        [SerializeField] private string icon = string.Empty;

        public WeaponSettings() { }

        public WeaponSettings(string name)
        {
            this.name = name;
        }

        #region PROPERTIES
        public Sprite IconSprite
        {
            get
            {
                // If the lookup returns null, it is retried on the next read, because only a
                // non-null sprite counts as cached.
                if (iconSprite == null)
                {
                    iconSprite = StaticType.AssetBundlesLoader.
                        Instance<IAssetBundlesLoader>().
                        Get<Sprite>(AssetBundleType.WeaponsTextures,
                                                icon);
                }
                return iconSprite;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public int Id
        {
            get
            {
                return id;
            }
        }

        public WeaponClass WeaponClass
        {
            get
            {
                return weaponClass;
            }
        }

        public Settings Settings
        {
            get
            {
                return settings;
            }
        }

        public RuntimeAnimatorController AnimatorController
        {
            get
            {
                return animatorController;
            }
            set
            {
                animatorController = value;
            }
        }
        #endregion

        public void Load(Dictionary<string, object> dictionary)
        {
            Debug.LogFormat("Try load '{0}' from dictionary: '{1}'", name, dictionary.Count);

            id = dictionary.Extract<int>("id");
            weaponClass = dictionary.Extract<WeaponClass>("weaponClass");

            // Builds a new Settings from the settings array, so an earlier Settings object is
            // replaced rather than updated.
            settings = new Settings(dictionary.Extract<object[]>("settings"));
        }
    }
}
