/*
 * Holds the shared profile data in five collections (resources, strings, purchases, bools, longs)
 * and registers as the ProfileCommon static. Start subscribes to Files, reports loading progress
 * to the UI, and runs Waiter. Waiter restores either one profile file or each collection in turn,
 * attaches change handlers only afterwards, and then requests a save. A change only sets a dirty
 * flag, which a 10-second loop flushes. Purchase changes and the destruction of Files flush at
 * once. Serialize produces one dictionary keyed by collection name, which Deserealize reads back
 * and the JSON exports use.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CyreLor.CONSOLE;
using UnityEngine;
using static CyreLor.ExtensionsBase;

namespace CyreLor {
    public class ProfileBase : StaticBehaviour, IProfileCommon, IStatic {
        /// <summary>
        /// Dirty flag: set by Save, cleared by SaveImmediate, and polled by SaveCoroutine.
        /// </summary>
        private bool changed;

        private Coroutine waiter;
        /// <summary>
        /// Built once from GetCollections, so subclasses can override that method to add
        /// collections. The list order sets the order of loading, progress steps and saving.
        /// </summary>
        protected virtual List<DataCollection> Collections => collections == null ? collections = GetCollections() : collections;
        protected virtual List<DataCollection> GetCollections() => new List<DataCollection>() {
            resources, 
            strings,
            purchases,
            bools,
            longs
        };
        private List<DataCollection> collections;
        /// <summary>
        /// Sections left out of GetJSONValues. With the defaults, bools and longs are dropped, so
        /// of the five base sections only resources, strings and purchases come out.
        /// </summary>
        [SerializeField] private List<string> ignoreKeys = new List<string>() { "actions", "timeWarps", "roulettes", "features", "randomBonuses", "timeBonuses", "tops", "longs", "bools" };

        private DataResources resources = new DataResources();
        private DataStrings strings = new DataStrings();
        private DataPurchases purchases = new DataPurchases();
        private DataBools bools = new DataBools();
        private DataLongs longs = new DataLongs();
        public override StaticType StaticType => StaticType.ProfileCommon;
        /// <summary>
        /// Returns null for an unlisted type, or when the chosen collection is not a T, because of
        /// the as cast.
        /// </summary>
        public virtual T GetDatas<T>(ReferenceType type) where T : DataCollection {
            switch (type) {
                case ReferenceType.Resources:
                    return resources as T;
                case ReferenceType.Strings:
                    return strings as T;
                case ReferenceType.Purchases:
                    return purchases as T;
                case ReferenceType.Bools:
                    return bools as T;
                case ReferenceType.Longs:
                    return longs as T;
                default:
                    return null;
            }
        }
        /// <summary>
        /// Files going away writes the data at once.
        /// </summary>
        public override void Reaction(Message message, object[] parameters) {
            base.Reaction(message, parameters);
            switch (message) {
                case Message.DestroyStatic:
                    StaticType staticType = parameters.Get<StaticType>(0);
                    switch (staticType) {
                        case StaticType.Files:
                            SaveImmediate();
                            break;
                    }
                    break;
            }
        }
        /// <summary>
        /// Loads from the dictionary with an empty section name and then hooks the collection's
        /// change event to the dirty flag.
        /// </summary>
        protected virtual void Load(DataCollection collection, Dictionary<string, object> data) {
            collection.Load(string.Empty, data);
            collection.OnChangedCollection += OnChanged;
        }
        /// <summary>
        /// Each collection reads the section named like its key in Serialize, so the two methods
        /// must keep the same names for a round trip.
        /// </summary>
        public virtual void Deserealize(Dictionary<string, object> data) {
            resources.Load("resources", data);
            strings.Load("strings", data);
            purchases.Load("purchases", data);
            bools.Load("bools", data);
            longs.Load("longs", data);
        }

        protected void OnChanged() {
            Save();
        }
        /// <summary>
        /// Runs for the life of the component and writes at most once every 10 seconds, however
        /// many changes arrive between checks.
        /// </summary>
        IEnumerator SaveCoroutine() {
            while (true) {
                yield return new WaitForSeconds(10);
                if (changed) {
                    SaveImmediate();
                }
            }
        }
        void Save() => changed = true;
        public virtual string GetJSON() {
            return Instance<IFiles>(StaticType.Files).ToJSON(Serialize());
        }

        /// <summary>
        /// Every section not ignored is cast to Dictionary&lt;string, object&gt; and serialized on
        /// its own. The cast throws if a collection serializes to any other type.
        /// </summary>
        public virtual Dictionary<string, string> GetJSONValues() {
            Dictionary<string, object> data = Serialize();
            Dictionary<string, string> values = new Dictionary<string, string>();

            foreach (var pair in data) {
                if (ignoreKeys.Contains(pair.Key))
                    continue;
                Dictionary<string, object> collectionData = (Dictionary<string, object>)pair.Value;
                values[pair.Key] = JsonHelper.ToJSON(collectionData);
            }
            return values;
        }

        private void Start() {
            ExtensionsBase.AddSubscriber(StaticType.Files, this);
            AddSubscriber(Instance(StaticType.UI));

            // Shows 0 progress before the first frame of loading passes.
            ExtensionsBase.Reaction(StaticType.UI, Message.LoadingProgress, 0);
            waiter = StartCoroutine(Waiter());
            StartCoroutine(SaveCoroutine());
        }

        /// <summary>
        /// A profile file without a separate resources file is restored directly; there each
        /// game's profile raises ProfileLoaded in its Deserealize, so only the other path raises it
        /// here. Handlers are attached after loading so loading itself does not mark changes, and
        /// Save then forces one write.
        /// </summary>
        IEnumerator Waiter() {
            yield return new WaitForEndOfFrame();
            if (Instance<IFiles>(StaticType.Files).Exists(FileType.Profile) && !Instance<IFiles>(StaticType.Files).Exists(ReferenceType.Resources)) {
                Deserealize(Instance<IFiles>(StaticType.Files).GetFromFile(FileType.Profile));
            } else {
                yield return LoadingRoutine();
            }

            Subscribe();

            Save();
            StopCoroutine(waiter);
            waiter = null;
        }

        /// <summary>
        /// Each collection step reports (i + 1) / count; with the five base collections that is
        /// 0.2, 0.4, 0.6, 0.8 and 1.0, followed by an explicit 1 and one more frame before Loaded.
        /// </summary>
        protected virtual IEnumerator LoadingRoutine() {
            ExtensionsBase.Reaction(StaticType.UI, Message.LoadingProgress, 0);
            for (int i = 0; i < Collections.Count; i++) {
                DataCollection collection = Collections[i];
                collection.Load();
                float progress = (float)(i + 1) / Collections.Count;
                ExtensionsBase.Reaction(StaticType.UI, Message.LoadingProgress, progress);
                yield return new WaitForEndOfFrame();
            }
            ExtensionsBase.Reaction(StaticType.UI, Message.LoadingProgress, 1f);
            yield return new WaitForEndOfFrame();
            Loaded();
        }
        protected virtual void Loaded() {
            Event(Message.ProfileLoaded);
        }
        /// <summary>
        /// Purchases are in Collections, so a purchase change both marks the data dirty and writes
        /// everything at once.
        /// </summary>
        protected virtual void Subscribe() {
            for (int i = 0; i < Collections.Count; i++) {
                Collections[i].OnChangedCollection += OnChanged;
            }
            purchases.OnChangedCollection += SaveImmediate;
        }

        /// <summary>
        /// Loads every collection in one frame with no progress reports, then raises ProfileLoaded.
        /// </summary>
        protected virtual void Load() {
            foreach (var collection in Collections) {
                collection.Load();
            }
            Loaded();
        }

        protected virtual void SaveImmediate() {
            // The flag is cleared before writing, so a change raised while the collections save
            // marks the data dirty again for the next pass.
            changed = false;
            foreach (var collection in Collections) {
                collection.Save();
            }
        }

        protected override void OnDestroy() {
            if (resources != null)
                resources.OnChangedCollection -= OnChanged;
            base.OnDestroy();
        }

        /// <summary>
        /// Finds the entry with this id in the collection chosen by type and returns its
        /// PriceDependenceValue.
        /// </summary>
        public long GetDependence(ReferenceType dependenceReferenceType, string dependenceReferenceId) {
            return GetDatas<DataCollection>(dependenceReferenceType).Dictionary[dependenceReferenceId].PriceDependenceValue;
        }
        public virtual Dictionary<string, object> Serialize() {
            return new Dictionary<string, object>() {
                ["resources"] = resources.Serialize(),
                ["strings"] = strings.Serialize(),
                ["purchases"] = purchases.Serialize(),
                ["bools"] = bools.Serialize(),
                ["longs"] = longs.Serialize(),
            };
        }
    }
}
