using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CyreLor.EDITOR {
    /// <summary>
    /// One data file of an editor window: its FileType and its path under a base folder. Load
    /// reads the JSON into a dictionary and Save writes it back.
    /// </summary>
    [Serializable]
    public class FileSettings {
        [SerializeField]
        private FileType type;

        [SerializeField]
        private string path = string.Empty;

        private Dictionary<string, object> data;

        public FileType Type {
            get {
                return type;
            }
        }

        /// <summary>
        /// A missing file leaves the data empty.
        /// </summary>
        public void Load( string basePath ) {
            string fullPath = Path.Combine(basePath, path);
            data = File.Exists(fullPath) ? JsonHelper.FromJSON(File.ReadAllText(fullPath)) : new Dictionary<string, object>();
        }

        /// <summary>
        /// Writes nothing when the file was never loaded.
        /// </summary>
        public void Save( string basePath ) {
            if (data == null) {
                return;
            }
            File.WriteAllText(Path.Combine(basePath, path), JsonHelper.ToJSON(data));
        }
    }
}
