using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The stored data of each weapon model, looked up by the model's name.
    /// </summary>
    public class WeaponStorage : StaticBehaviour, IWeaponStorage
    {
        [SerializeField] private List<WeaponSettings> settings = new List<WeaponSettings>();

        public override StaticType StaticType => StaticType.WeaponStorage;

        /// <summary>
        /// Null when no weapon of that name is stored.
        /// </summary>
        public IWeaponData GetSettings(string name)
        {
            return settings.Find(item => item.Name == name);
        }
    }
}
