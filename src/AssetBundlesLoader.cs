/*
 * Loads every bundle listed in the inspector one after another, first from local disk and, when
 * that yields nothing, by download from url/bundleVersion/platform/path. It then indexes each
 * bundle by its AssetBundleType. The scene and asset getters look the bundle up in that index;
 * they log and return nothing when the index is not built, the type is unknown or the bundle is
 * not loaded. The component puts itself into StaticContainer on Awake and stays across scene
 * loads. Event forwards messages to its subscribers, which Start seeds with the UI instance, and a
 * parallel coroutine copies download progress into each bundle's data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System.IO;

namespace CyreLor
{
    public class AssetBundlesLoader : MonoBehaviour, IAssetBundlesLoader
    {
        [SerializeField]
        private AssetBundleData[] bundles;
        [SerializeField]
        private uint bundleVersion;
        [SerializeField]
        string url = string.Empty;
        [SerializeField]
        private bool debug = true;

        /// <summary>
        /// Built in Start, so any getter called before Start logs 'Dicionary is null' and returns
        /// nothing. Entries are added as Loading reaches each bundle.
        /// </summary>
        private Dictionary<AssetBundleType, AssetBundleData> dictionary;

        /// <summary>
        /// Each bundle contributes its Progress divided by the bundle count, which gives the
        /// average: two bundles at 1 and 0.5 give 0.5 + 0.25 = 0.75. With no bundles the loop does
        /// not run and the result is 0.
        /// </summary>
        private float SummaryProgress
        {
            get
            {
                float result = 0;
                for (int i = 0; i < bundles.Length; i++)
                {
                    result += bundles[i].Progress / bundles.Length;
                }
                return result;
            }
        }




        /// <summary>
        /// Exists() counts a registered instance only when IsEmpty is false, so this loader always
        /// counts as present while it is registered.
        /// </summary>
        public bool IsEmpty => false;

        List<ISubscriber> subscribers;
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber))
            {
                return;
            }

            Subscribers.Add(subscriber);
        }
        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public StaticType StaticType => StaticType.AssetBundlesLoader;
        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }
        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        public string Description { get => "[AssetBundlesLoader] " + name; set => name = value; }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }
        public void Reaction(Message message, params object[] parameters)
        {
        }

        /// <summary>
        /// Registering in Awake puts the loader in StaticContainer before the Start methods of
        /// objects in the same scene run. DontDestroyOnLoad keeps it alive when LoadScene replaces
        /// the active scene.
        /// </summary>
        void Awake()
        {
            SaveInstance();

            DontDestroyOnLoad(this);
        }

        void OnDestroy()
        {
            DeleteInstance();
        }

        /// <summary>
        /// The index must exist before Loading starts, because StartCoroutine runs Loading at once
        /// up to its first yield; bundles found on disk before the first download are already
        /// indexed when StartCoroutine returns.
        /// </summary>
        void Start()
        {
            dictionary = new Dictionary<AssetBundleType, AssetBundleData>();

            StartCoroutine(Loading());

            AddSubscriber(StaticType.UI.Instance());

            CheckComplete();
        }

        void CheckComplete()
        {
            if (SummaryProgress == 1)
            {
                
            }
        }

        /// <summary>
        /// Bundles are handled strictly in order: when a disk load gives null, the loop waits for
        /// that bundle's download before moving on. The index entry is written whatever the
        /// download's result.
        /// </summary>
        IEnumerator Loading()
        {
            for (int i = 0; i < bundles.Length; i++)
            {
                bundles[i].Bundle = LoadFromFile(bundles[i].Path);

                if (bundles[i].Bundle == null)
                {
                    yield return StartCoroutine(LoadFromServer(bundles[i]));
                }

                dictionary[bundles[i].Type] = bundles[i];
            }
            CheckComplete();
        }

        /// <summary>
        /// Each pair becomes one 'key: value' line ending in a newline, so {a: 1, b: 2} gives 'a:
        /// 1', newline, 'b: 2', newline, in the dictionary's enumeration order.
        /// </summary>
        string ToStringDict(Dictionary<string, string> dictionary)
        {
            string result = string.Empty;
            foreach (KeyValuePair<string, string> pair in dictionary)
            {
                result += pair.Key + ": " + pair.Value + "\n";
            }
            return result;
        }

        /// <summary>
        /// Polls once per frame until the request finishes, copying downloadProgress into the
        /// bundle data. Negative readings are skipped and leave the stored value as it was. On
        /// finish Progress is forced to 1 whether or not the download succeeded. The int cast
        /// truncates the logged percentage, so a reading of 0.456 logs as 45%.
        /// </summary>
        IEnumerator Progress(AssetBundleData bundleData, UnityWebRequest request)
        {
            while (request.isDone == false)
            {
                yield return null;

                if (request.downloadProgress < 0)
                {
                    continue;
                }

                bundleData.Progress = request.downloadProgress;
                Debug.LogFormat("{0}: {1}", bundleData.Type.ToString(), ((int)(bundleData.Progress * 100)) + "%");
            }
            bundleData.Progress = 1;

            Debug.LogFormat("{0}: {1}", bundleData.Type.ToString(), ((int)(bundleData.Progress * 100)) + "%");
        }

        /// <summary>
        /// Stops with an error when DevelopmentInfo is not registered, since the platform folder of
        /// the URL comes from it.
        /// </summary>
        IEnumerator LoadFromServer(AssetBundleData bundleData)
        {
            if (StaticType.DevelopmentInfo.Exists() == false)
            {
                Debug.LogErrorFormat(this, "Put 'DevelopmentData' into 'SystemInstantiator' folder! {0}", name);
                yield break;
            }
            yield return null;

            // With url 'base', bundleVersion 3, platform 'Android' and Path 'ui', the result is
            // 'base/3/Android/ui'; the char and number operands are concatenated as text.
            string fullUrl =
                this.url +
                '/' + this.bundleVersion +
                '/' + StaticType.DevelopmentInfo.Instance<IDevelopmentInfo>().Platform +
                '/' + bundleData.Path;

            // bundleData.Version is passed as the cache version, and a crc of 0 turns off the
            // checksum check.
            UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(fullUrl, bundleData.Version, 0);

            if (debug)
            {
                Debug.LogErrorFormat("Try to load asset from server '{0}', '{1}'", bundleData.Type, fullUrl);
            }

            StartCoroutine(Progress(bundleData, request));
            yield return request.SendWebRequest();

            // Network and HTTP errors are only logged; the code still goes on to read the content
            // and assigns whatever GetContent returns.
            if (request.isNetworkError)
            {
                Debug.LogErrorFormat("Network Error on load '{0}' from '{1}' is '{2}'", bundleData.Type, fullUrl, request.error);
            }

            if (request.isHttpError)
            {
                Debug.LogErrorFormat("HTTP Error on load '{0}' from '{1}' is '{2}'", bundleData.Type, fullUrl, request.error);
            }

            var bundle = DownloadHandlerAssetBundle.GetContent(request);
            if (bundle == null)
            {
                Debug.LogErrorFormat("Bundle is null on load '{0}' from '{1}' is '{2}'", bundleData.Type, fullUrl, "!");
            }
            bundleData.Bundle = bundle;
            CheckComplete();

            if (debug)
            {
                Debug.LogErrorFormat("Loading done! asset from server '{0}', '{1}'".FormatString("color:green"), bundleData.Type, fullUrl);
            }
        }

        /// <summary>
        /// Returns null for an empty path, which makes Loading fall back to the server. In the
        /// editor files come from StreamingAssets, elsewhere from the 'assetbundles' folder under
        /// persistentDataPath, so bundle 'ui' resolves to persistentDataPath/assetbundles/ui.
        /// AssetBundle.LoadFromFile gives null for a missing file, which also triggers the
        /// download.
        /// </summary>
        UnityEngine.AssetBundle LoadFromFile(string path)
        {
            if (path.IsNullOrEmpty())
            {
                return null;
            }

            string filePath = Path.Combine(Application.persistentDataPath, "assetbundles");
            if (Application.isEditor)
            {
                filePath = Application.streamingAssetsPath;
            }
            filePath = Path.Combine(filePath, path);

            if (debug)
            {
                Debug.LogErrorFormat("Try to load from file '{0}': '{1}'", path, filePath);
            }

            return AssetBundle.LoadFromFile(filePath);
        }

        public void LoadScene(AssetBundleType type, string scene)
        {
            if (dictionary == null)
            {
                Debug.LogError("Dicionary is null");
                return;
            }

            AssetBundleData data = null;
            if (!dictionary.TryGetValue(type, out data))
            {
                Debug.LogWarningFormat("Bundles data '{0}' is not found!", type);
                return;
            }

            if (data.Loaded == false)
            {
                Debug.LogErrorFormat("Bundles data '{0}' is not loaded yet!", type);
                return;
            }

            // Every scene path in the bundle is logged with its index, showing the exact names the
            // check below compares against.
            List<string> list = data.Bundle.GetAllScenePaths().ToList();
            for (int i = 0; i < list.Count; i++)
            {
                Debug.LogFormat(this, "[{0}]: {1}", i, list[i]);
            }

            // The short name is expanded to the bundle's scene path under Assets/CyreLor/_Scenes,
            // with the bundle's extension (which carries its own dot) appended.
            scene = "Assets/CyreLor/_Scenes/" + scene + data.Extension;
            // List.Contains compares exactly, so the built path must match a listed path in case
            // as well as spelling.
            if (list.Contains(scene) == false)
            {
                Debug.LogErrorFormat("Bundle '{0}' does not contain scene '{1}'!", type, scene);
                return;
            }

            SceneManager.LoadSceneAsync(scene);
        }
        /// <summary>
        /// Runs the same checks as LoadScene, but the caller passes the scene path exactly as the
        /// bundle lists it, with no prefix or extension added.
        /// </summary>
        public void LoadSceneFullPath(AssetBundleType type, string scene)
        {
            if (dictionary == null)
            {
                Debug.LogError("Dicionary is null");
                return;
            }

            AssetBundleData data = null;
            if (!dictionary.TryGetValue(type, out data))
            {
                Debug.LogWarningFormat("Bundles data '{0}' is not found!", type);
                return;
            }

            if (data.Loaded == false)
            {
                Debug.LogErrorFormat("Bundles data '{0}' is not loaded yet!", type);
                return;
            }

            List<string> list = data.Bundle.GetAllScenePaths().ToList();
            for (int i = 0; i < list.Count; i++)
            {
                Debug.LogFormat(this, "[{0}]: {1}", i, list[i]);
            }

            if (list.Contains(scene) == false)
            {
                Debug.LogErrorFormat("Bundle '{0}' does not contain scene '{1}'!", type, scene);
                return;
            }

            SceneManager.LoadSceneAsync(scene);
        }

        /// <summary>
        /// Returns null when any check fails, which callers must tell apart from an empty array for
        /// a bundle without scenes.
        /// </summary>
        public string[] GetAllScenesPath(AssetBundleType type)
        {
            if (dictionary == null)
            {
                Debug.LogError("Dicionary is null");
                return null;
            }

            AssetBundleData data = null;
            if (!dictionary.TryGetValue(type, out data))
            {
                Debug.LogWarningFormat("Bundles data '{0}' is not found!", type);
                return null;
            }

            if (data.Loaded == false)
            {
                Debug.LogErrorFormat("Bundles data '{0}' is not loaded yet!", type);
                return null;
            }

            return data.Bundle.GetAllScenePaths();
        }

        /// <summary>
        /// Loads every asset of type T in the bundle synchronously; null means one of the checks
        /// failed.
        /// </summary>
        public T[] GetAll<T>(AssetBundleType type) where T : UnityEngine.Object
        {
            if (dictionary == null)
            {
                Debug.LogError("Dicionary is null");
                return null;
            }

            AssetBundleData data = null;
            if (!dictionary.TryGetValue(type, out data))
            {
                Debug.LogWarningFormat("Bundles data '{0}' is not found!", type);
                return null;
            }

            if (data.Loaded == false)
            {
                Debug.LogErrorFormat("Bundles data '{0}' is not loaded yet!", type);
                return null;
            }
            if (debug)
            {
                Debug.LogErrorFormat("Try to loadAll '{0}'", type);
            }

            return data.Bundle.LoadAllAssets<T>();
        }
        public T Get<T>(AssetBundleType type, string path) where T : UnityEngine.Object
        {
            if (dictionary == null)
            {
                Debug.LogError("Dicionary is null");
                return null;
            }

            AssetBundleData data = null;
            if (!dictionary.TryGetValue(type, out data))
            {
                Debug.LogWarningFormat("Bundles data '{0}' is not found!", type);
                return null;
            }

            if (data.Loaded == false)
            {
                Debug.LogErrorFormat("Bundles data '{0}' is not loaded yet!", type);
                return null;
            }

            // Only the caller's path is lowercased; AdditionalPath and Extension are used as
            // stored. With AdditionalPath 'ui/', path 'Icons/Coin' and Extension '.png' the
            // address is 'assets/cyrelor/_assetbundles/ui/icons/coin.png'. LoadAsset returns null
            // when no asset has that name.
            string adress = "assets/cyrelor/_assetbundles/" + data.AdditionalPath + path.ToLower() + data.Extension;
            if (debug)
            {
                Debug.LogErrorFormat("Try to load '{0}': '{1}'", type, adress);
            }

            return data.Bundle.LoadAsset<T>(adress);
        }
    }
}
