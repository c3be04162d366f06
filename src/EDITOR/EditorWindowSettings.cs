/*
 * Editor-side settings asset for a custom window: layout numbers, title, path, keys, a reference
 * type and a list of file settings, plus per-field settings kept in FieldSettings records. Sizes
 * and FieldSettings rebuild name-keyed maps from the serialized settings array every time they are
 * read. Dictionaries loads each file from Application.dataPath once and caches it by file type
 * until Refresh drops the cache. Save writes all files back to Application.dataPath.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.EDITOR {
    [Serializable]
    public class FieldSettings {
        [SerializeField]
        private string field = string.Empty;

        [SerializeField]
        private string hint = string.Empty;

        [SerializeField]
        private int size;

        [SerializeField]
        private FieldType fieldType;

        [SerializeField]
        private bool fullInfo = true;

        public FieldSettings() {
        }

        /// <summary>
        /// Hint starts out equal to the field name, and fullInfo keeps its default of true.
        /// </summary>
        public FieldSettings( string field, FieldType fieldType, int size ) {
            this.field = field;
            this.hint = field;
            this.fieldType = fieldType;
            this.size = size;
        }

        public FieldType FieldType {
            get {
                return fieldType;
            }
            set {
                fieldType = value;
            }
        }

        public string Field {
            get {
                return field;
            }
        }

        public int Size {
            get {
                return size;
            }
        }

        public string Hint {
            get {
                return hint;
            }
        }

        public bool FullInfo {
            get {
                return fullInfo;
            }
        }
    }

    [CreateAssetMenu( menuName = "GDB/Editor Window" )]
    public class EditorWindowSettings : ScriptableObject {
        [SerializeField]
        private string referenceId = string.Empty;

        [SerializeField]
        private string resourcePath = "SystemInstantiator/ReferencesContainer";

        [SerializeField]
        private int height = 32;

        [SerializeField]
        private int width = 256;

        [SerializeField]
        private int offset = 8;

        [SerializeField]
        private int startX = 16;

        [SerializeField]
        private int symbolSize = 4;

        [SerializeField]
        private string path = "EditorWindowSettings/units";

        [SerializeField]
        private string title = "Units";

        /// <summary>
        /// Loaded by Dictionaries and written by Save, both relative to Application.dataPath.
        /// </summary>
        [SerializeField]
        private List<FileSettings> files;

        [SerializeField]
        public string[] keys = new string[] { "items" };

        [SerializeField]
        private ReferenceType type;
        [SerializeField]
        private List<string> fields;
        [SerializeField]
        private FieldSettings[] settings;
        /// <summary>
        /// Name-keyed caches filled from settings by Sizes and FieldSettings. Neither is ever
        /// cleared.
        /// </summary>
        private Dictionary<string,int> sizes;
        private Dictionary<string, FieldSettings> fieldSettings;
        /// <summary>
        /// Built on the first read of Dictionaries and kept until Refresh sets it back to null.
        /// </summary>
        private Dictionary<FileType, FileSettings> dictionaries;

        /// <summary>
        /// Refilled from settings on every read, so edits to the array show up at once. Entries are
        /// overwritten by field name, so a later duplicate field wins. Names that were removed from
        /// settings stay in the map.
        /// </summary>
        public Dictionary<string, int> Sizes {
            get {
                if (sizes == null) {
                    sizes = new Dictionary<string, int>();
                }

                if (settings != null) {
                    for (int i = 0; i < settings.Length; i++){
                        var s = settings[i];
                        sizes[s.Field] = s.Size;
                    }
                }

                return sizes;
            }
        }

        /// <summary>
        /// Same refill rule as Sizes, except it maps each field name to its whole settings record.
        /// </summary>
        public Dictionary<string, FieldSettings> FieldSettings {
            get {
                if (fieldSettings == null) {
                    fieldSettings = new Dictionary<string, FieldSettings>();
                }

                if (settings != null) {
                    for (int i = 0; i < settings.Length; i++) {
                        var s = settings[i];
                        fieldSettings[s.Field] = s;
                    }
                }

                return fieldSettings;
            }
        }

        public string Title {
            get {
                return title;
            }
        }
        
        public string Path {
            get {
                return path;
            }
        }
        
        public string[] Keys {
            get {
                return keys;
            }
        }

        public List<string> Fields {
            get {
                return fields;
            }

            set {
                fields = value;
            }
        }

        public ReferenceType Type {
            get {
                return type;
            }
        }

        public string ReferenceId {
            get {
                return referenceId;
            }
        }


        public string ResourcePath {
            get {
                return resourcePath;
            }
        }

        public int SymbolSize {
            get {
                return symbolSize;
            }
        }
        
        /// <summary>
        /// Built once on the first read. Each file is loaded from Application.dataPath and stored
        /// under its Type, and a later file with the same Type replaces an earlier one.
        /// </summary>
        public Dictionary<FileType, FileSettings> Dictionaries {
            get {
                if (dictionaries == null) {
                    dictionaries = new Dictionary<FileType, FileSettings>();
                    for (int i = 0; i < Files.Count; i++){
                        Files[i].Load(Application.dataPath);
                        dictionaries[Files[i].Type] = Files[i];
                    }
                }
                return dictionaries;
            }
        }

        public int StartX {
            get {
                return startX;
            }
        }

        public int Offset {
            get {
                return offset;
            }
        }
        
        public int Width {
            get {
                return width;
            }
        }
        
        public int Height {
            get {
                return height;
            }
        }

        public List<FileSettings> Files {
            get {
                return files;
            }
        }

        /// <summary>
        /// Drops only the cached map. The files are loaded again the next time Dictionaries is
        /// read.
        /// </summary>
        public void Refresh() {
            dictionaries = null;
        }

        /// <summary>
        /// Writes every entry of files, including ones not yet loaded through Dictionaries.
        /// </summary>
        public void Save() {
            for (int i = 0; i < files.Count; i++) {
                files[i].Save(Application.dataPath);
            }
        }
    }
}
