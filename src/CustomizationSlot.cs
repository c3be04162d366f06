/*
 * Holds the items for one customization parameter and tracks which item is shown. Set is the one
 * place that switches items: it wraps the index, deactivates the old item and activates the new
 * one. For a slot flagged as mine it also writes the index to the profile. Next, Randomize and
 * Load all go through Set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class CustomizationSlot : ICustomizationSlot
    {
        [SerializeField] private CustomizeType parameter;

        [SerializeField] private List<ICustomizationItem> items;


        private bool isMine;

        [SerializeField] private string name = string.Empty; 

        public CustomizationSlot(CustomizeType parameter, bool isMine)
        {
            this.parameter = parameter;
            this.isMine = isMine;

            name = parameter.ToString();
        }

        public CustomizationSlot(CustomizeType parameter, List<ICustomizationItem> items, bool isMine)
        {
            this.parameter = parameter;
            this.items = items;
            this.isMine = isMine;
        }

        public ICustomizationItem CurrentItem
        {
            get
            {
                if (currentIndex == -1)
                {
                    return null;
                }

                return items[currentIndex];
            }
        }


        public CustomizeType Parameter
        {
            get
            {
                return parameter;
            }
        }


        public List<ICustomizationItem> Items
        {
            get
            {
                return items;
            }
        }

        /// <summary>
        /// -1 means nothing is selected yet, and CurrentItem then returns null.
        /// </summary>
        private int currentIndex = -1;


        /// <summary>
        /// Steps from the current index. For example, with 3 items, +1 from index 2 gives 3, which
        /// Set wraps to 0, and -1 from 0 wraps to 2.
        /// </summary>
        public void Next(int direction)
        {
            Set(currentIndex + direction);
        }

        public void Randomize()
        {
            Set(UnityEngine.Random.Range(0, items.Count));
        }

        public void Set(int index)
        {
            if (items.Count == 0)
            {
                Debug.LogErrorFormat("Items count with parameter {0} is 0!", parameter);

                return;
            }

            // This check runs before wrapping, so an index that wraps onto the current one is
            // still applied. With 3 items and current 0, Set(3) wraps to 0, deactivates item 0 and
            // activates it again.
            if (currentIndex == index)
            {
                return;
            }

            // Any index past the end becomes 0 and any negative index becomes the last item. This
            // is not a modulo: 5 with 3 items becomes 0.
            if (index > items.Count - 1)
            {
                index = 0;
            }
            if (index < 0)
            {
                index = items.Count - 1;
            }


            if (currentIndex != -1)
            {
                items[currentIndex].Activate(false);
            }


            currentIndex = index;

            items[currentIndex].Activate(true);

            Debug.LogFormat("{0} set item {1}", parameter, index);


            if (isMine)
            {
                ExtensionsBase.Instance<IProfile>(StaticType.Profile).SetItemIdToSlot(parameter, index);
            }
        }


        /// <summary>
        /// Creates the list on first use. With current set to true, the new item becomes the
        /// current index without Activate being called on it.
        /// </summary>
        public void Add(ICustomizationItem item, bool current)
        {
            if (items == null)
            {
                items = new List<ICustomizationItem>();
            }


            items.Add(item);


            if (current)
            {
                currentIndex = items.Count - 1;
            }
        }

        /// <summary>
        /// Restores the saved index through Set, which for a slot flagged as mine also writes it
        /// back to the profile.
        /// </summary>
        public void Load()
        {
            int idx = ExtensionsBase.Instance<IProfile>(StaticType.Profile).GetItemIdInSlot(parameter);

            Set(idx);
        }
    }
}
