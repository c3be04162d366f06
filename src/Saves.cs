using CyreLor.UI;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CyreLor
{
    public class JSONSaves : Saves
    {
        /// <summary>
        /// Path.PathSeparator is the list separator (';' or ':'), not the directory separator, so
        /// the folder and file names are joined with that character.
        /// </summary>
        protected string path = Application.persistentDataPath + Path.PathSeparator + "Saves" + Path.PathSeparator;
        protected string fileName = "Parameters.dat";

        protected string FullPath => path + fileName;

        public override void Save()
        {
            string json = JsonUtility.ToJson(parameters);

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            File.WriteAllText(FullPath, json);
        }

        public override void Load()
        {
            // Throws if the file is missing, so Save must have run before Load.
            string json = File.ReadAllText(FullPath);
            parameters = JsonUtility.FromJson<List<SaveParameter>>(json);
        }
    }

    public class PrefsSaves : Saves
    {
        /// <summary>
        /// Each parameter writes itself to the system preferences; no file is involved.
        /// </summary>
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
