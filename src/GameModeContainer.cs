/*
 * Keeps a registry of game mode parameter assets, loaded from Resources, that survives scene
 * loads. It hands out the parameters for a requested mode and remembers the last lookup as the
 * current parameters. The assets are loaded lazily from the configured path, and the
 * mode-to-parameters dictionary is then built lazily from them. Awake marks the object to persist
 * and registers it in the static container. Start wires messaging both ways with the UI instance,
 * and OnDestroy undoes that subscription and clears the static slot.
 */
using System.Collections.Generic;
using UnityEngine;
using CyreLor.PlayOnline;

namespace CyreLor
{
    public class GameModeContainer : MonoBehaviour, IGameModeContainer
    {
        /// <summary>
        /// This is a Resources-relative folder; every GameModeParameters asset under it is loaded
        /// once by the GameModes getter.
        /// </summary>
        [SerializeField] private string gameModesPath = "Entities/Modes";
        private IGameModeParameters[] gameModes;
        private IGameModeParameters currentGameParameters;
        

        /// <summary>
        /// Stays null until the first read through ParametersDictionary, which fills it from
        /// GameModes.
        /// </summary>
        private Dictionary<GameMode, IGameModeParameters> parametersDictionary;

        [SerializeField] private GameType currentGameType = GameType.Cards;

        private Dictionary<GameMode, IGameModeParameters> ParametersDictionary
        {
            get
            {
                if (parametersDictionary == null)
                {
                    FillDictionary();
                }
                return parametersDictionary;
            }
        }

        private IGameModeParameters[] GameModes
        {
            get
            {
                if(gameModes == null)
                {
                    // Loads only while the cached array is null. An empty folder yields an empty
                    // array, and that empty array stays cached.
                    gameModes = Resources.LoadAll<GameModeParameters>(gameModesPath);
                }
                return gameModes;
            }
            set
            {
                gameModes = value;
            }
        }

        public IGameModeParameters GetGameModeParameters(GameMode mode)
        {
            // TryGetValue writes straight into currentGameParameters. A found mode becomes the
            // current one, while a missing mode both logs an error and resets the current
            // parameters to null.
            if(!ParametersDictionary.TryGetValue(mode, out currentGameParameters))
            {
                Debug.LogError(name + " not contains game mode: " + mode, this);
            }
            return currentGameParameters;
        }

        public IGameModeParameters CurrentGameParameters
        {
            get => currentGameParameters;
            set => currentGameParameters = value;
        }

        public GameType CurrentGameType
        {
            get => currentGameType;
            set => currentGameType = value;
        }


        private void FillDictionary()
        {
            parametersDictionary = new Dictionary<GameMode, IGameModeParameters>();
            for (int i = 0; i < GameModes.Length; i++)
            {
                // When two assets share the same Mode, the first one loaded wins and later ones
                // are skipped, which keeps Add from throwing on a duplicate key.
                if (parametersDictionary.ContainsKey(GameModes[i].Mode)) continue;
                parametersDictionary.Add(GameModes[i].Mode, GameModes[i]);
            }
        }

        #region ISubscriber
        public string Description
        {
            get => "[GameModeContainer]";
            set
            {
            }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null) subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        private List<ISubscriber> subscribers = new List<ISubscriber>();

        #endregion

        #region ISender
        public void AddSubscriber(ISubscriber subscriber)
        {
            // Duplicates are ignored, so each subscriber receives each event only once.
            if (subscribers.Contains(subscriber)) return;
            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }

        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.ToBattle:
                    // A ToBattle message with a true flag runs a lookup. Its only effect is to
                    // update CurrentGameParameters, or to log and clear them.
                    if (parameters.Get<bool>(0))
                    {
                        GetGameModeParameters(parameters.Get<GameMode>(0));
                    }
                    break;
            }
        }

        #region IStatic
        public bool IsEmpty => false;
        public StaticType StaticType => StaticType.GameModeContainer;

        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }
        #endregion

        #endregion

        private void Awake()
        {
            // Persisting across scenes keeps the instance registered in the static container
            // alive.
            DontDestroyOnLoad(gameObject);
            SaveInstance();
        }

        private void Start()
        {
            Init();
        }

        private void OnDestroy()
        {
            // Takes this object out of the UI's subscribers before clearing its own static slot.
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            DeleteInstance();
        }

        private void Init()
        {
            // Sets up two-way wiring: the UI receives this container's events, and this container
            // receives the UI's messages.
            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }
    }
}
