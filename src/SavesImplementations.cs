/*
 * Two ways of keeping the same list of save parameters. JSONSaves writes the whole list as one
 * JSON file in a Saves folder under the persistent data path, and on load replaces the list with
 * what it reads back. PrefsSaves leaves storage to the parameters: each one is asked to save or
 * load itself.
 */
using CyreLor.UI;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CyreLor
{
    public class JSONSaves : Saves
    {
        /// <summary>
        /// Path.DirectorySeparatorChar joins the folder and file names into the Saves folder path.
        /// </summary>
        protected string path = Application.persistentDataPath + Path.DirectorySeparatorChar + "Saves" + Path.DirectorySeparatorChar;
        protected string fileName = "Parameters.dat";

        protected string FullPath => path + fileName;

        [System.Serializable]
        private class ParametersWrapper
        {
            /// <summary>
            /// SerializeReference makes JsonUtility record each item's concrete subclass, so
            /// loading rebuilds the derived types and not bare SaveParameter objects.
            /// </summary>
            [SerializeReference] public List<SaveParameter> items;
        }

        public override void Save()
        {
            // JsonUtility cannot serialize a bare list at the top level, so the parameters are
            // copied into the wrapper's field first.
            string json = JsonUtility.ToJson(new ParametersWrapper { items = new List<SaveParameter>(parameters) });

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            File.WriteAllText(FullPath, json);
        }

        public override void Load()
        {
            string json = File.ReadAllText(FullPath);
            // This assigns a new list object, so any reference held to the old list stops seeing
            // the parameters.
            parameters = JsonUtility.FromJson<ParametersWrapper>(json).items;
        }
    }

    public class PrefsSaves : Saves
    {
        public override void Save()
        {
            for (int i = 0; i < parameters.Count; i++)
            {
                parameters[i].SaveToSystem();
            }
        }

        public override void Load()
        {
            for (int i = 0; i < parameters.Count; i++)
            {
                parameters[i].LoadFromSystem();
            }
        }
    }
}
