/*
 * Weapon window that adds nothing to the base Window except a Description that prefixes the object
 * name with [WindowWeapon] and renames the object when set.
 */
using UnityEngine;
using CyreLor.UI;

namespace CyreLor.UI
{    
    public class WindowWeapon : Window
    {
        #region ISender interface
        public string Description
        {
            get
            {
                return "[WindowWeapon] "+name;
            }
            set
            {
                name = value;
            }
        }
        #endregion
    }
}
