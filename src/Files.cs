using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Keeps the player's data as JSON files under Application.persistentDataPath, one per data
    /// collection ("Resources.json", "Longs.json", ...) and one for a whole profile
    /// ("Profile.json"), so what one run saves the next run loads. On destroy it tells its
    /// subscribers with Message.DestroyStatic.
    /// </summary>
    public class Files : StaticBehaviour, IFiles
    {
        [SerializeField] private string extension = ".json";

        public override StaticType StaticType => StaticType.Files;

        public string ToJSON(Dictionary<string, object> data)
        {
            return JsonHelper.ToJSON(data);
        }

        public bool Exists(FileType type)
        {
            return File.Exists(GetPath(type.ToString()));
        }

        public bool Exists(ReferenceType type)
        {
            return File.Exists(GetPath(type.ToString()));
        }

        public Dictionary<string, object> GetFromFile(FileType type)
        {
            return Read(type.ToString());
        }

        public Dictionary<string, object> GetFromFile(ReferenceType type)
        {
            return Read(type.ToString());
        }

        public void PutIntoFile(ReferenceType type, Dictionary<string, object> data)
        {
            File.WriteAllText(GetPath(type.ToString()), ToJSON(data));
        }

        protected override void OnDestroy()
        {
            Event(Message.DestroyStatic, StaticType);
            base.OnDestroy();
        }

        private string GetPath(string fileName)
        {
            return Path.Combine(Application.persistentDataPath, fileName + extension);
        }

        /// <summary>
        /// A file that was never written reads as an empty dictionary.
        /// </summary>
        private Dictionary<string, object> Read(string fileName)
        {
            string path = GetPath(fileName);
            if (!File.Exists(path))
            {
                return new Dictionary<string, object>();
            }

            return JsonHelper.FromJSON(File.ReadAllText(path));
        }
    }
}
