/*
 * One selectable cosmetic piece: a name plus a transform whose GameObject is switched on or off
 * when a slot selects or deselects it.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class CustomizationItem : ICustomizationItem
    {
        [SerializeField] private Transform transform;

        [SerializeField] private string name = string.Empty;

 
        public CustomizationItem()
        {
        }

        public CustomizationItem(string name, Transform transform)
        {
            this.name = name;
            this.transform = transform;
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Does nothing when no transform is assigned.
        /// </summary>
        public void Activate(bool value)
        {

            if (transform == null)
            {
                return;
            }
            transform.gameObject.SetActive(value);
        }


    }

}
