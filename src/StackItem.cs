/*
 * A weapon entry in a stack: a weapon id, where -1 marks an empty entry, and a charge that starts
 * at 1.
 */
using UnityEngine;

namespace CyreLor
{
    public class StackItem
    {
        private int weaponId = -1;
        public int WeaponID
        {
            get
            {
                return weaponId;
            }
            set
            {
                weaponId = value;                
            }
        }


        private float weaponCharge = 1f;
        public float WeaponCharge
        {
            get
            {
                return weaponCharge;
            }
            set
            {
                weaponCharge = value;
            }
        }

        public StackItem(int weaponId)
        {
            this.weaponId = weaponId;
        }

    

        /// <summary>
        /// Shortcut for an entry that holds no weapon.
        /// </summary>
        public static StackItem Empty()
        {
            return new StackItem(-1);
        }
    }
}
