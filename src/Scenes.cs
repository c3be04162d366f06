/*
 * Tracks the game's maps and current scene and drives level loads. The map list comes from scene
 * references, or else from map assets under Resources "Entities/Maps", or else a single entry for
 * the active scene, and it is indexed by lowercased path. A LoadLevelRequest message resolves a
 * scene name (a random battle map if empty), announces battle maps, then loads synchronously or
 * asynchronously while broadcasting LevelLoading progress. Unity's sceneLoaded callback then sets
 * the current map and broadcasts LevelLoaded. The object survives scene changes and registers
 * itself in StaticContainer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using CyreLor.CONSOLE;

namespace CyreLor
{
    public class Scenes : MonoBehaviour, ISceneManager
    {
        [SerializeField]
        List<IMapEntity> maps = null;
        /// <summary>
        /// The map of the last loaded scene; set to Maps[0] in Awake until a scene load replaces
        /// it.
        /// </summary>
        IMapEntity current = null;
        Dictionary<string, IMapEntity> mapsDictionary = null;
        /// <summary>
        /// Map ID forced by the SetMap cheat; -1 means any map.
        /// </summary>
        int mapId = -1;
        List<string> battleScenes = null;

        List<ISubscriber> subscribers = new List<ISubscriber>();

        #region IEntity
        public string Description
        {
            get { return "[Connector] " + name; }
            set { name = value; }
        }
        #endregion

        #region IEvent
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
            if (subscribers.Contains(subscriber))
            {
                return;
            }
            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            subscribers.Remove(subscriber);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }
        #endregion

        #region IStatic
        public bool IsEmpty { get { return false; } }
        public StaticType StaticType { get { return StaticType.SceneManager; } }

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);            
        }
        #endregion

        #region ISubscriber
        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.LoadLevelRequest:
                    Debug.LogWarningFormat("LoadLevelRequest: {0}", parameters.ToStringDebug());
                    LoadLevelRequest(parameters);
                    break;
                case Message.Cheat:
                    switch (parameters.Get<CONSOLE.Cheat>(0))
                    {
                        case CONSOLE.Cheat.SetMap:
                            // The cheat value arrives as a float and is truncated, so 2.9 selects
                            // map 2.
                            mapId = (int)parameters.Get<float>(0);
                            break;
                        case CONSOLE.Cheat.Slomo:
                            // Slomo sets Time.timeScale directly; for example, 0.5 runs the game
                            // at half speed.
                            Time.timeScale = parameters.Get<float>(0);
                            break;
                    }
                    break;
            }
        }
        #endregion

        #region ISceneManager
        public List<IMapEntity> Maps
        {
            get
            {
                // Falls back through three sources, each tried only while the list is still null
                // or empty.
                if (maps == null || maps.Count == 0)
                {
                    maps = ReferenceType.Scenes.GetRefs<ReferenceScenes>().Items.Convert<IMapEntity>();
                }

                if (maps == null || maps.Count == 0)
                {
                    maps = Resources.LoadAll<MapEntity>("Entities/Maps").ToList<IMapEntity>();
                }

                if(maps == null || maps.Count == 0)
                {
                    maps = new List<IMapEntity>()
                    {
                        new MapEntitySimple(UnityEngine.SceneManagement.SceneManager.GetActiveScene().path)
                    };
                    // Only this fallback builds the dictionary right away; otherwise it is built
                    // on first use.
                    InitDictionary();
                }

                return maps;
            }
        }

        /// <summary>
        /// Built once, so maps added to the list later are not indexed.
        /// </summary>
        protected Dictionary<string, IMapEntity> MapsDictionary { get { InitDictionary(); return mapsDictionary; } }

        public IMapEntity CurrentMap { get { return current; } }
        public bool InBattle
        {
            // Defaults the current map to the first map when none is set yet.
            get { if (current == null) current = Maps[0]; return current.IsBattle; }
        }
        public virtual List<string> BattleScenes
        {
            get
            {
                if (battleScenes == null)
                {
                    battleScenes = new List<string>();
                }
                return battleScenes;
            }
        }

        /// <summary>
        /// Returns a new list on each call; Maps itself is not changed.
        /// </summary>
        public List<IMapEntity> GetMapsByType(MapType mapType)
        {
            List<IMapEntity> maps = new List<IMapEntity>();
            for (int i = 0; i < Maps.Count; i++)
            {
                if(Maps[i].MapType == mapType)
                {
                    maps.Add(Maps[i]);
                }
            }
            return maps;
        }
        #endregion

        #region Mono
        void Awake()
        {
            SaveInstance();
            // Keeps this object alive across scene loads, so sceneLoaded keeps reaching
            // LevelLoaded.
            DontDestroyOnLoad(this);
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += LevelLoaded;
            // Reading Maps here fills the map list before anything else asks for CurrentMap.
            current = Maps[0];
        }

        void Start()
        {
            StaticType.UI.AddSubscriber(this);
            StaticType.Connector.AddSubscriber(this);
            StaticType.Master.AddSubscriber(this);
            StaticType.Console.AddSubscriber(this);
        }

        void InitDictionary()
        {
            if(mapsDictionary != null)
            {
                return;
            }
            mapsDictionary = new Dictionary<string, IMapEntity>();
            // Keys are lowercased paths; for duplicates the first map wins.
            for (int i = 0; i < maps.Count; i++)
            {
                if(mapsDictionary.ContainsKey(maps[i].Path.ToLower()))
                {
                    continue;
                }
                mapsDictionary.Add(maps[i].Path.ToLower(), maps[i]);
            }
        }

        protected virtual void LoadLevelRequest(params object[] parameters)
        {
            string sceneName = parameters.Get<string>(0);
            if(string.IsNullOrEmpty(sceneName))
            {
                // An empty name picks a random battle map through GetRandomMap.
                sceneName = GetRandomMap();
            }

            IMapEntity mapEntity = GetMapEntity(sceneName);
            if(mapEntity == null)
            {
                return;
            }

            SendEventOnRequest(sceneName, mapEntity);

            // The first bool parameter chooses asynchronous loading with per-frame progress;
            // otherwise LoadLevel reports fixed 0.85 and 0.95 steps around LoadLevelMethod.
            if (parameters.Get<bool>(0))
            {
                StartCoroutine(LoadAsync(sceneName));
            }
            else
            {
                LoadLevel(sceneName);
            }
        }

        protected virtual void SendEventOnRequest(string sceneName, IMapEntity mapEntity)
        {
            if (mapEntity.IsBattle)
            {
                // Only battle maps announce themselves with ToBattle before loading starts.
                Event(Message.ToBattle, sceneName, mapEntity);
            }
        }

        protected virtual IMapEntity GetMapEntity(string path)
        {
            IMapEntity world = null;
            if (!MapsDictionary.TryGetValue(path.ToLower(), out world))
            {
                Debug.LogErrorFormat(this, "Scene by name '{0}' is not found!", path);
                return null;
            }
            return world;
        }

        protected virtual void LoadLevel(string sceneName)
        {
            Event(Message.LevelLoading, 0.85f);

            LoadLevelMethod(sceneName);

            Event(Message.LevelLoading, 0.95f);
        }

        /// <summary>
        /// Does nothing here, so a synchronous load only reports progress; ScenesFromBundles
        /// supplies the actual load.
        /// </summary>
        protected virtual void LoadLevelMethod(string sceneName) { }

        protected virtual IEnumerator LoadAsync(string sceneName)
        {
            AsyncOperation loader = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
            while (!loader.isDone)
            {
                // Reports the loader's progress each frame until it is done; the closing value of
                // 1 is sent by LevelLoaded.
                Event(Message.LevelLoading, loader.progress);
                yield return null;
            }
        }

        void LevelLoaded(Scene scene, LoadSceneMode mode)
        {
            // Subscribes to Connector and Master again after each scene load, not only in Start.
            StaticType.Connector.AddSubscriber(this);
            StaticType.Master.AddSubscriber(this);

            InitDictionary();
            // Looks up by the lowercased scene name, so only maps whose lowercased Path equals
            // that name match.
            if (!mapsDictionary.TryGetValue(scene.name.ToLower(), out current))
            {
                Debug.LogErrorFormat(this, "{0} is absent in maps, fix it!", scene.name);
                // An unknown scene still gets a battle entry, keyed by its lowercased name, so
                // later loads of that scene find this entry.
                current = new MapEntitySimple(scene.name.ToLower());
                mapsDictionary[current.Path] = current;
            }

            // The cursor is turned on only for non-battle maps, and only if a cursor controller
            // exists.
            if (!current.IsBattle && StaticType.CursorController.Exists())
            {
                StaticType.CursorController.Instance<ICursorController>().EnableCursor(true);
            }

            Event(Message.LevelLoading, 1f);
            Debug.LogFormat(this, ("LevelLoaded: current.ID '{0}', current.Path '{1}', current.IsBattle '{2}'!").FormatString("color:orange"), current.ID, current.Path, current.IsBattle);

            // Subscribers receive ID, Path, IsBattle and the entity itself, in that order.
            Event(Message.LevelLoaded, current.ID, current.Path, current.IsBattle, current);
        }

        void OnDestroy()
        {
            DeleteInstance();
            StaticType.Console.RemoveSubscriber(this);
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= LevelLoaded;
        }
        #endregion

        public virtual string GetRandomMap()
        {
            // Rebuilds the list on every call.
            battleScenes = new List<string>();
            for (int i = 0; i < Maps.Count; i++)
            {
                if (!Maps[i].IsBattle)
                {
                    continue;
                }
                if (!Maps[i].IsAvailable)
                {
                    continue;
                }
                // With the SetMap cheat active, for example mapId 2, only maps with ID 2 remain
                // candidates.
                if (mapId >= 0 && Maps[i].ID != mapId)
                {
                    continue;
                }
                battleScenes.Add(Maps[i].Path);
            }
            return battleScenes.RandomElement();
        }
    }
}
