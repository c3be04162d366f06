/*
 * Holds every gameplay option entity loaded from Resources, indexes them by OptionType and relays
 * changes to its subscribers as messages. Start loads the entities, adds the UI instance as a
 * subscriber and subscribes itself to the UI, snapshots current values and pushes them to the UI.
 * While settings are edited, Reaction writes values into the entities in place and marks them
 * changed. Cancel restores the snapshot taken on ToSettings, SettingsSave calls Save on each
 * entity, and applying sends OptionApply per group. The instance is registered in StaticContainer
 * from Awake until OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Global static class that contains array of options for static access.
    /// All gameplay options needs to be here. 
    /// </summary>
    public class Options : MonoBehaviour, IOptions
    {
        /// <summary>
        /// Init fills this from Resources, replacing any array set in the inspector. Saving,
        /// reverting and snapshotting walk this array, including entries that the dictionary leaves
        /// out.
        /// </summary>
        [SerializeField]
        IOptionEntity[] options;

        bool inited;

        public string Description
        { 
            get { return "[Options] " + name; }
            set { name = value; }
        }

        [SerializeField]
        string optionEntitiesPath = "Entities/Options";

        #region BaseInterface

        /// <summary>
        /// FillContainerDictionary builds this lookup by OptionType. Entries of type None are left
        /// out, and for a repeated Type only the first loaded entity is kept. It is null until Init
        /// runs, so GetValue and the message handlers need Start to have run first.
        /// </summary>
        Dictionary<OptionType, IOptionEntity> optionDictionary;

        /// <summary>
        /// Init and RefreshOptions rebuild this from options, and RefreshOptions sends it whole
        /// with SettingsInit.
        /// </summary>
        List<IOptionEntity> listOptions;
        /// <summary>
        /// Snapshot of each entity's current value keyed by Type, taken in Start and on ToSettings.
        /// While it is null, RevertOptionValues does nothing.
        /// </summary>
        Dictionary<OptionType, float> reserveOptions;

        #region ISender

        List<ISubscriber> subscribers = new List<ISubscriber>();

        public List<ISubscriber> Subscribers
        {
            get { return subscribers ?? (subscribers = new List<ISubscriber>()); }
        }

        /// <summary>
        /// A subscriber already in the list is ignored, so it receives each Event call once.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscribers.Contains(subscriber))
                return;
            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        /// <summary>
        /// Dispatch is synchronous and in list order. Count is re-read on each pass, so a
        /// subscriber added during dispatch is also called in the same loop.
        /// </summary>
        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }

        #endregion

        /// <summary>
        /// The settings flow runs as follows. ToSettings snapshots values, OptionChanged or
        /// OptionSave edit them live, and OptionOk applies them. OptionCancel, or cancelling the
        /// Settings page, restores the snapshot and reapplies it, and SettingsSave persists each
        /// entity.
        /// </summary>
        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                // On log-in every option, changed or not, is pushed out once so listeners start
                // from the current values.
                case Message.StartLogIn:
                    ApplySettings(true);
                    break;

                case Message.InitOptions:
                    RefreshOptions();
                    break;

                case Message.OptionSave:
                    {
                        // SetOptionEntityValue has already sent OptionApply for Sound and Video
                        // entities, so the blocks below send one more for the same entry.
                        var item = parameters.Get<IItemOption>(0);
                        SetOptionEntityValue(item.OptionItemType, item.GetOptionValue());
                        if (item.GroupType == OptionsGroupType.Sound)
                        {
                            var dictionary = new Dictionary<OptionType, IOptionEntity>();
                            dictionary.Add(item.OptionItemType, optionDictionary[item.OptionItemType]);
                            // The Sound apply message carries the group, the one-entry dictionary,
                            // the type and the value cast to float. The Video one below carries
                            // only the group and the dictionary.
                            Event(Message.OptionApply, OptionsGroupType.Sound, dictionary, item.OptionItemType, (float)optionDictionary[item.OptionItemType].GetValue());
                        }
                        if (item.GroupType == OptionsGroupType.Video)
                        {
                            var dictionary = new Dictionary<OptionType, IOptionEntity>();
                            dictionary.Add(item.OptionItemType, optionDictionary[item.OptionItemType]);
                            Event(Message.OptionApply, OptionsGroupType.Video, dictionary);
                        }
                    }
                    break;

                case Message.SettingsSave:
                    SaveOptions();
                    break;

                case Message.OptionCancel:
                    // Values are restored from the snapshot before ApplySettings so listeners get
                    // the values from before the edit. Reversing the order would push the edited
                    // ones.
                    RevertOptionValues();
                    ApplySettings(true);
                    break;

                case Message.ToSettings:
                    // Snapshotting first lets a later cancel return to the values shown when the
                    // page opened.
                    ReserveParameters();
                    RefreshOptionUIElements();
                    break;

                case Message.OptionChanged:
                    // An OptionType that is not in the dictionary is ignored by
                    // SetOptionEntityValue and sends nothing.
                    SetOptionEntityValue(parameters.Get<OptionType>(0), parameters.Get<float>(0));
                    break;

                case Message.OptionApply:
                    // Only the Video group is acted on here, through SetVideoOptions. Other groups
                    // are ignored by this handler.
                    if (parameters.Get<OptionsGroupType>(0) == OptionsGroupType.Video)
                    {
                        SetVideoOptions(parameters.Get<Dictionary<OptionType, IOptionEntity>>(0));
                    }
                    break;

                case Message.OptionOk:
                    ApplySettings(true);
                    break;

                case Message.CancelPage:
                    {
                        // Cancelling any page other than Settings keeps the edited values.
                        if (parameters.Get<Page>(0) == Page.Settings)
                        {
                            RevertOptionValues();
                            ApplySettings(true);
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        public bool IsEmpty => false;

        public StaticType StaticType => StaticType.Options;

        /// <summary>
        /// Registers this instance under StaticType.Options. DeleteInstance clears the same slot by
        /// setting it to null.
        /// </summary>
        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }

        /// <summary>
        /// Gets the option value from container by key.
        /// </summary>
        /// <param name="optionItemType">Container key.</param>
        /// <returns>Container value by key.</returns>
        public float GetValue(OptionType optionItemType)
        {
            IOptionEntity entity = null;
            // This throws if called before Init, because optionDictionary is still null then.
            if (optionDictionary.TryGetValue(optionItemType, out entity))
            {
                return entity.Value.current;
            }

            // An unknown type reads as 0, and that includes OptionType.None, which is never in the
            // dictionary.
            return 0;
        }

        private void SetOptionEntityValue(OptionType optionItemType, float value)
        {
            // The value is written into the shared entity and the entity is marked changed.
            // OptionSet then goes out for its group so the UI can redraw that entry, and Sound or
            // Video entities also send OptionApply so the change takes effect at once.
            IOptionEntity entity = null;
            if (optionDictionary.TryGetValue(optionItemType, out entity))
            {
                entity.Value.current = value;
                entity.IsChanged = true;
                var pair = new Dictionary<OptionType, IOptionEntity>();
                pair.Add(entity.Type, entity);
                Event(Message.OptionSet, entity.GroupType, pair);
                if (entity.GroupType == OptionsGroupType.Sound)
                {
                    var dictionary = new Dictionary<OptionType, IOptionEntity>();
                    dictionary.Add(entity.Type, entity);
                    Event(Message.OptionApply, OptionsGroupType.Sound, dictionary, entity.Type, (float)entity.GetValue());
                }
                if (entity.GroupType == OptionsGroupType.Video)
                {
                    var dictionary = new Dictionary<OptionType, IOptionEntity>();
                    dictionary.Add(entity.Type, entity);
                    Event(Message.OptionApply, OptionsGroupType.Video, dictionary);
                }
            }
        }

        private void SaveOptions()
        {
            // Save is called on every loaded entity, not only on changed ones.
            for (int i = 0; i < options.Length; i++)
            {
                options[i].Save();
            }
        }

        private void RevertOptionValues()
        {
            // Every Type in options must be present in the snapshot, since the indexer below
            // throws KeyNotFoundException for a missing key.
            if (reserveOptions != null)
            {
                for (int i = 0; i < options.Length; i++)
                {
                    options[i].Value.current = reserveOptions[options[i].Type];
                }
            }
        }

        private void RefreshOptionUIElements()
        {
            // The whole dictionary is sent, tagged with OptionsGroupType.Empty rather than with
            // one group.
            Event(Message.OptionSet, OptionsGroupType.Empty, optionDictionary);
        }

        private void RefreshOptionUIElements(OptionsGroupType groupType)
        {
            Event(Message.OptionSet, groupType, GetOptionsGroup(groupType, optionDictionary));
        }

        private void ReserveParameters()
        {
            // The same dictionary is reused between snapshots. Dictionary.Add rejects a repeated
            // key, so each entity in options needs its own Type here.
            if (reserveOptions == null)
            {
                reserveOptions = new Dictionary<OptionType, float>();
            }
            else
            {
                reserveOptions.Clear();
            }

            for (int i = 0; i < options.Length; i++)
            {
                reserveOptions.Add(options[i].Type, options[i].Value.current);
            }
        }

        private void ApplySettings(OptionsGroupType groupType)
        {
            Event(Message.OptionApply, groupType, GetOptionsGroup(groupType, optionDictionary));
        }

        private void ApplySettings(bool all)
        {
            // With all set, every indexed entity is used; otherwise only those marked IsChanged
            // are used.
            var fields = all ? optionDictionary : GetChangedElements();

            // Four OptionApply messages follow in the order About, Game, Sound, Video, and any of
            // them may carry an empty dictionary. Entities of any other group are not sent.
            // SettingsSave follows with no parameters.
            Event(Message.OptionApply, OptionsGroupType.About, GetOptionsGroup(OptionsGroupType.About, fields));
            Event(Message.OptionApply, OptionsGroupType.Game, GetOptionsGroup(OptionsGroupType.Game, fields));
            Event(Message.OptionApply, OptionsGroupType.Sound, GetOptionsGroup(OptionsGroupType.Sound, fields));
            Event(Message.OptionApply, OptionsGroupType.Video, GetOptionsGroup(OptionsGroupType.Video, fields));

            Event(Message.SettingsSave);
        }

        private Dictionary<OptionType, IOptionEntity> GetOptionsGroup(OptionsGroupType groupType, Dictionary<OptionType, IOptionEntity> entitys)
        {
            // A new dictionary is built and the source is left unmodified.
            Dictionary<OptionType, IOptionEntity> result = new Dictionary<OptionType, IOptionEntity>();
            foreach (var entity in entitys.Values)
            {
                if (entity.GroupType == groupType)
                {
                    result.Add(entity.Type, entity);
                }
            }

            return result;
        }

        private Dictionary<OptionType, IOptionEntity> GetChangedElements()
        {
            Dictionary<OptionType, IOptionEntity> result = new Dictionary<OptionType, IOptionEntity>();
            foreach (var entity in optionDictionary.Values)
            {
                if (entity.IsChanged)
                {
                    result.Add(entity.Type, entity);
                }
            }

            return result;
        }

        private void SetVideoOptions(Dictionary<OptionType, IOptionEntity> options)
        {
            try
            {
                // Quality, Resolution and FullScreen missing from the dictionary are taken from the
                // stored options; if one is missing there too the exception is swallowed, leaving
                // any earlier change in place.
                QualitySettings.SetQualityLevel((int)GetVideoEntity(options, OptionType.Quality).Value.current);
                // FullScreen is on for any value other than 0, so 1 gives full screen and 0 gives
                // windowed.
                Screen.SetResolution(((Resolution)GetVideoEntity(options, OptionType.Resolution).GetValue()).width, ((Resolution)GetVideoEntity(options, OptionType.Resolution).GetValue()).height, (float)GetVideoEntity(options, OptionType.FullScreen).GetValue() == 0 ? false : true);
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
            }
        }

        private IOptionEntity GetVideoEntity(Dictionary<OptionType, IOptionEntity> entities, OptionType type)
        {
            IOptionEntity entity;
            // The entry in the passed dictionary is preferred, even when that dictionary holds a
            // single edited option.
            return entities.TryGetValue(type, out entity) ? entity : optionDictionary[type];
        }

        #endregion

        #region UnityEvents

        /// <summary>
        /// Registration happens in Awake so that lookups made from other objects' Start methods can
        /// find this instance. DontDestroyOnLoad keeps it alive across scene loads.
        /// </summary>
        private void Awake()
        {
            inited = true;
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        /// <summary>
        /// The order matters here. Init must build the dictionary before subscriptions can deliver
        /// messages that read it, and ReserveParameters takes a first snapshot so a cancel before
        /// any ToSettings still has values to restore. Init's own events go out before the UI
        /// instance is added, so they reach only subscribers registered earlier.
        /// </summary>
        private void Start()
        {
            Init();
            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            ReserveParameters();
            RefreshOptionUIElements();
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            DeleteInstance();
        }

        private void Init()
        {
            // FillValues runs before Load on each entity. Every entity, including those of type
            // None, goes into options and listOptions.
            listOptions = new List<IOptionEntity>();
            options = Resources.LoadAll<OptionEntity>(optionEntitiesPath);
            for (int i = 0; i < options.Length; i++)
            {
                options[i].FillValues();
                options[i].Load();
                listOptions.Add(options[i]);
                if (options[i].GroupType == OptionsGroupType.Sound)
                {
                    // This form of OptionApply carries only the type and the value, with no group
                    // or dictionary.
                    Event(Message.OptionApply, options[i].Type, options[i].Value.current);
                }
            }

            FillContainerDictionary();

            SaveKey.IsFirstLoading.Set(this.options.Length);

            RefreshOptionUIElements();
        }

        /// <summary>
        /// One OptionApply is sent per entity of the group, carrying its type and current value
        /// rather than a dictionary. A group with no entities sends nothing.
        /// </summary>
        public void RequestOptions(OptionsGroupType group)
        {
            for (int i = 0; i < options.Length; i++)
            {
                if (options[i].GroupType == group)
                {
                    Event(Message.OptionApply, options[i].Type, options[i].Value.current);
                }
            }
        }

        /// <summary>
        /// listOptions is rebuilt from the array that is already loaded, without reloading from
        /// Resources.
        /// </summary>
        private void RefreshOptions()
        {
            listOptions = new List<IOptionEntity>();
            for (int i = 0; i < options.Length; i++)
            {
                listOptions.Add(options[i]);
            }

            Event(Message.SettingsInit, listOptions);
        }

        private void FillContainerDictionary()
        {
            // The dictionary is created once, so a repeat call adds only the types not yet present
            // and never replaces an existing entry.
            if (optionDictionary == null)
            {
                optionDictionary = new Dictionary<OptionType, IOptionEntity>();
            }

            if (options != null)
            {
                for (int i = 0; i < options.Length; i++)
                {
                    if (optionDictionary.ContainsKey(options[i].Type))
                        continue;

                    if (options[i].Type == OptionType.None)
                        continue;

                    optionDictionary.Add(options[i].Type, options[i]);
                }
            }
        }

        #endregion
    }
}
