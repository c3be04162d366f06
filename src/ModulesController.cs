/*
 * Finds a module by its slot through a dictionary built once from the serialized list on first
 * access.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    [Serializable]
    public class ModulesController : IModulesController
    {
        [SerializeField] private List<Module> modules;

        private Dictionary<ModuleSlot, Module> dictionary;
 

        public Dictionary<ModuleSlot, Module> Dictionary
        {
            get
            {
                if (dictionary == null)
                {
                    dictionary = new Dictionary<ModuleSlot, Module>();

                    // A slot listed twice keeps the later module, and modules added to the list
                    // after the first lookup are not included.
                    for (int i = 0; i < modules.Count; i++)
                    {
                        dictionary[modules[i].Slot] = modules[i];
                    }
                }

                return dictionary;
            }
        }




        /// <summary>
        /// Returns null for a slot that has no module.
        /// </summary>
        public IModule GetModule(ModuleSlot slot)
        {
            Module module = null;

            if (!Dictionary.TryGetValue(slot, out module))
            {
                // скорее всего такого модуля нет...
            }

            return module;
        }
    }
}
