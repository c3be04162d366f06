/*
 * Writes objects as JSON files and reads them back with Unity's JsonUtility, and acts as a
 * registered singleton. Awake keeps it across scene loads and stores it in StaticContainer under
 * JsonParcer, and OnDestroy clears that slot. It also keeps a subscriber list and broadcasts Event
 * to it, while its own Reaction ignores every message.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class JsonParcer
        : MonoBehaviour
            , IJsonParcer
    {
        [SerializeField]
        private bool debug = true;

        private List<ISubscriber> subscribers;

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null) return;

            if (Subscribers.Contains(subscriber)) return;

            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        public string Description
        {
            get { return "[JsonParcer] " + name; }
            set { name = value; }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
        }

        public bool IsEmpty { get { return false; } }

        public StaticType StaticType { get { return StaticType.JsonParcer; } }

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        private void Awake()
        {
            // Registration happens in Awake so other components can fetch the instance from their
            // Start.
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        private void OnDestroy()
        {
            DeleteInstance();

            StaticContainer.Get(StaticType.UI).RemoveSubscriber(this);
        }

        private void Start()
        {
        }

        private void SaveToFile()
        {
            
        }
        
        public void SaveData<T>(T obj, AssetBundleType type, string path)
        {
            var json = JsonUtility.ToJson(obj);
            if (debug) Debug.LogFormat("JSON: {0}", JsonUtility.ToJson(obj));
            SaveTextToFile(json, type, path);
        }
        
        private void SaveTextToFile(string text, AssetBundleType type, string path)
        {
            // The path is built outside the editor as
            // persistentDataPath/assetbundles/<type>/json/<type lowercased>/<path>.json; for
            // example, type X and path a give .../assetbundles/X/json/x/a.json.
            var assetbundlesPath = Path.Combine(Application.persistentDataPath, "assetbundles");
            assetbundlesPath = Path.Combine(assetbundlesPath, type.ToString());
            
            // In the editor, the whole per-type prefix is replaced by streamingAssetsPath, so the
            // type appears only in the lowercased folder.
            if(Application.isEditor)
                assetbundlesPath = Application.streamingAssetsPath;

            assetbundlesPath = Path.Combine(assetbundlesPath, "json");

            // Both folder levels are created on demand here; loading never creates them.
            if (!Directory.Exists(assetbundlesPath))
                Directory.CreateDirectory(assetbundlesPath);

            assetbundlesPath = Path.Combine(assetbundlesPath, type.ToString().ToLower());
            if (!Directory.Exists(assetbundlesPath))
                Directory.CreateDirectory(assetbundlesPath);

            assetbundlesPath = Path.Combine(assetbundlesPath, path);
            assetbundlesPath += ".json";

            if(debug) Debug.LogErrorFormat("Try to save to file '{0}': '{1}'", path, assetbundlesPath);
            
            SaveTextToFile(text, assetbundlesPath);
        }
        
        private void SaveTextToFile(string text, string path)
        {
            // An existing file is deleted first, so the append-mode writer effectively replaces
            // its contents.
            if (File.Exists(path)) File.Delete(path);

            var sw = new StreamWriter(path, true);
            sw.Write(text);
            sw.Close();
        }

        public T GetData<T>(string json)
        {
            return JsonUtility.FromJson<T>(json);
        }

        /// <summary>
        /// Builds the same path as SaveTextToFile, without creating folders; the two must stay in
        /// step for saved data to be found.
        /// </summary>
        public T GetData<T>(AssetBundleType type, string path)
        {
            var assetbundlesPath = Path.Combine(Application.persistentDataPath, "assetbundles");
            assetbundlesPath = Path.Combine(assetbundlesPath, type.ToString());
            
            if(Application.isEditor)
                assetbundlesPath = Application.streamingAssetsPath;

            assetbundlesPath = Path.Combine(assetbundlesPath, "json");
            assetbundlesPath = Path.Combine(assetbundlesPath, type.ToString().ToLower());
            
            assetbundlesPath = Path.Combine(assetbundlesPath, path);
            assetbundlesPath += ".json";
            
            if(debug) Debug.LogErrorFormat("Try to load from file '{0}': '{1}'", path, assetbundlesPath);

            string json = LoadTextFromFile(assetbundlesPath);
            
            if(debug) Debug.LogErrorFormat("Try to parse json: {0}", json);

            return GetData<T>(json);
        }
        
        private string LoadTextFromFile(string path)
        {
            if (path.IsNullOrEmpty()) return null;
            
            // A missing file is logged and gives an empty string, which GetData still passes on to
            // JsonUtility.FromJson.
            if(!File.Exists(path))
            {
                Debug.LogErrorFormat("Try to load from file '{0}' - DOES NOT EXIST!", path);
                return string.Empty;
            }
    
            
            return File.ReadAllText(path);       
        }
    }
}
