/*
 * A player profile that survives scene loads and registers itself in the static container under
 * the Profile type. It reads the unit, slots, credits, experience and login lazily, using -1 or
 * empty sentinels that trigger a load from saved keys on first access. It also keeps a
 * slot-to-weapon-id cache that is written back to storage on every change. Messages from the
 * console, UI and stack controller update that state, and the profile rebroadcasts changes to its
 * own subscribers, which include the UI added in Start. On Start it wipes all PlayerPrefs when the
 * stored version differs from the current build's version.
 */
using System.Collections;
using System.Collections.Generic;
using CyreLor.CONSOLE;
using UnityEngine;
using static CyreLor.ExtensionsBase;

namespace CyreLor
{
    public class Profile : MonoBehaviour, IProfile
    {
        [SerializeField] private bool debug;

        /// <summary>
        /// When on, entering battle puts the first stack entry's weapon into the primary slot.
        /// </summary>
        [SerializeField] bool stack = true;
        public string Description { get => "[Profile] " + name; set => name = value; }

        Dictionary<WeaponSlot, int> weapons;
        Dictionary<CustomizeType, int> items;
        List<ISubscriber> subscribers = new List<ISubscriber>();
        public List<ISubscriber> Subscribers => subscribers == null ? subscribers = new List<ISubscriber>() : subscribers;
        /// <summary>
        /// A subscriber already in the list is ignored, so each one gets every event only once.
        /// </summary>
        public void AddSubscriber(ISubscriber subscribers) {
            if (this.subscribers.Contains(subscribers)) {
                return;
            }
            this.subscribers.Add(subscribers);
        }
        public void RemoveSubscriber(ISubscriber observer) => subscribers.Remove(observer);
        /// <summary>
        /// Dispatches in subscription order to every registered subscriber, passing the same
        /// parameter array to each.
        /// </summary>
        public void Event(Message type, params object[] parameters) {
            for (int i = 0; i < subscribers.Count; i++) {
                subscribers[i].Reaction(type, parameters);
            }
        }
        public virtual void Reaction(Message message, params object[] parameters) {
            switch (message) {
                case Message.SignIn:
                    // Reloads the unit from its saved key and tells subscribers the current hero,
                    // so they can sync after sign-in.
                    UnitID = SaveKey.Unit.Get(0);
                    Event(Message.HeroChase, UnitID);
                    break;
                case Message.Cheat:
                    Cheat cheat = parameters.Get<Cheat>(0);
                    switch (cheat) {
                        case Cheat.Credits:
                            Credits = (int)parameters.Get<float>(0);
                            Event(Message.UpdateProfileInfo);
                            break;
                        case Cheat.Expa:
                            Expa = (int)parameters.Get<float>(0);
                            Event(Message.UpdateProfileInfo);
                            break;
                    }
                    break;
                case Message.HeroChase:
                    UnitID = parameters.Get<int>(0);
                    break;
                case Message.WeaponChase:
                    WeaponSlot slot = parameters.Get<WeaponSlot>(0);
                    int id = parameters.Get<int>(0);
                    SetWeaponToSlot(slot, id);
                    break;
                case Message.StackWeaponTaken:
                    Debug.Log(name + ": reaction on " + message + "; parameters: " + parameters.ToStringDebug(), this);
                    SetWeaponToSlot(parameters.Get<WeaponSlot>(0), parameters.Get<int>(0));
                    // Stores the taken weapon first and then rebroadcasts it as a profile-level
                    // change, so listeners see the already saved value.
                    Event(Message.ProfileWeaponChase, parameters.Get<WeaponSlot>(0), parameters.Get<int>(0));
                    break;
                case Message.ToBattle:
                    if (stack) {
                        // An empty stack stores -1 in the primary slot, and later reads of that
                        // slot return -1 from the cache without going back to storage.
                        SetWeaponToSlot(WeaponSlot.Primary, ExtensionsBase.Instance<IStackController>(StaticType.StackController).StackBase.Count > 0 ? ExtensionsBase.Instance<IStackController>(StaticType.StackController).StackBase[0].WeaponID : -1);
                    }
                    break;
                default:
                    break;
            }
        }
        public bool IsEmpty => false;
        public StaticType StaticType => StaticType.Profile;
        public void SaveInstance() => StaticContainer.Set(StaticType, this);
        public void DeleteInstance() => StaticContainer.Set(StaticType, null);
        int unitId = -1;
        /// <summary>
        /// A value of -1 means not loaded, so setting -1 makes the next read go back to the saved
        /// key. Unlike Credits and Expa, this setter does not persist the value.
        /// </summary>
        public int UnitID { get => unitId == -1 ? unitId = SaveKey.Unit.Get(0) : unitId; set => unitId = value; }
        public int Slots { get => slots == -1 ? slots = SaveKey.Slots.Get(1) : slots; set => slots = value; }
        public Dictionary<WeaponSlot, int> Weapons => weapons == null ? weapons = new Dictionary<WeaponSlot, int>() : weapons;
        public Dictionary<CustomizeType, int> Items => items == null ? items = new Dictionary<CustomizeType, int>() : items;
        private int expa = -1;
        private int credits = -1;
        private int slots = -1;
        /// <summary>
        /// Setters write both the field and the saved key. The getter loads only while the field is
        /// -1, with 1000000 as the Get argument.
        /// </summary>
        public int Credits { get => credits == -1 ? credits = SaveKey.Credits.Get(1000000) : credits; set { credits = value; SaveKey.Credits.Set(credits); } }
        public int Expa { get => expa == -1 ? expa = SaveKey.Experience.Get(1000000) : expa; set { expa = value; SaveKey.Experience.Set(expa); } }
        private string login = string.Empty;
        /// <summary>
        /// An empty login counts as not loaded, so it is read again from its key with Player as the
        /// Get argument.
        /// </summary>
        public string Login { get => login.IsNullOrEmpty() ? login = SaveKey.Login.Get("Player") : login; set { login = value; SaveKey.Login.Set(login); } }

        /// <summary>
        /// Customization items share weapon slot storage through the slot each type maps to.
        /// </summary>
        public void SetItemIdToSlot(CustomizeType type, int id) => SetWeaponToSlot(type.ToSlot(), id);
        public int GetItemIdInSlot(CustomizeType type) => GetWeaponIdInSlot(type.ToSlot());

        /// <summary>
        /// On a cache miss the id is loaded from the slot's save key, falling back to the entities
        /// container's default for the slot, or 0 when no container exists. It is then cached and
        /// saved again through SetWeaponToSlot.
        /// </summary>
        public int GetWeaponIdInSlot(WeaponSlot slot) {
            int weaponId = -1;

            if (!Weapons.TryGetValue(slot, out weaponId)) {
                SaveParameter parameter = new SaveInt(SaveKey.Weapon, (int)slot);
                int defaultValue = ExtensionsBase.Exists(StaticType.Entities) ? ExtensionsBase.Instance<IEntitiesContainer>(StaticType.Entities).GetDefaultWeaponInSlot(slot) : 0;
                parameter.SetDepth(new SaveInt(SaveKey.Weapon, defaultValue));
                weaponId = parameter.Load(defaultValue);
                SetWeaponToSlot(slot, weaponId);
            }
            return weaponId;
        }
        /// <summary>
        /// Scans every cached slot and is true if any slot holds this id. Slots never read or set
        /// in this session are not checked.
        /// </summary>
        public bool ItemUsed(int itemID) {
            foreach (WeaponSlot slot in Weapons.Keys) {
                if (Weapons.TryGetValue(slot, out int item)) {
                    if (item == itemID)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Updates the cache and then saves the id under the key for this slot's numeric value, so
        /// the in-memory value and the stored value agree.
        /// </summary>
        private void SetWeaponToSlot(WeaponSlot slot, int id) {
            if (!Weapons.ContainsKey(slot)) {
                Weapons.Add(slot, id);
            } else {
                Weapons[slot] = id;
            }
            SaveParameter saveParameter = new SaveInt(SaveKey.Weapon, (int)slot);
            saveParameter.SetDepth(new SaveInt(SaveKey.Weapon, id));
            saveParameter.Save();
            if (debug) {
                // The colour is picked by the slot's numeric value, so with debug on, slot values
                // must lie between 0 and 15 to index this 16-entry array.
                Color[] colors = new Color[] {
        Color.gray,
        Color.white,
        new Color(0.5f, 0.75f, 0.5f),
        Color.blue,
        Color.green,
        Color.yellow,
        Color.magenta,
        new Color(0.5f, 0.5f, 0f),
        new Color(0f, 0.5f, 0.5f),
        new Color(0.5f, 0f, 0.5f),
        new Color(0.5f, 0.5f, 0.5f),
        new Color(0.15f, 0.15f, 0.5f),
        new Color(0.15f, 0.15f, 0.25f),
        new Color(0.75f, 0.15f, 0.25f),
        new Color(0.75f, 0.15f, 0.75f),
        new Color(0.75f, 0.75f, 0.25f)
    };
                Debug.LogError($"SetWeaponToSlot <color={colors[(int)slot].ToHex()}>'{slot}'</color> as {id}", this);
            }
        }

        public void AddExpa(int delta) {
            // Goes through the Expa setter, so the sum is saved immediately; the first call loads
            // the stored value before adding.
            Expa += delta;
        }

        private void Awake() {
            // Keeping the object across scenes and registering it in Awake makes the instance
            // reachable before other components' Start.
            DontDestroyOnLoad(gameObject);
            SaveInstance();
        }
        private void OnDestroy() {
            ExtensionsBase.RemoveSubscriber(StaticType.Console, this);
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            ExtensionsBase.RemoveSubscriber(StaticType.StackController, this);
            DeleteInstance();
        }
        private void Start() {
            ExtensionsBase.AddSubscriber(StaticType.Console, this);
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            // The UI becomes a subscriber of this profile's own events, such as HeroChase and
            // ProfileWeaponChase.
            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
            string version = SaveKey.Version.Get(string.Empty);
            string currentVersion = ExtensionsBase.Instance<IDevelopmentInfo>(StaticType.DevelopmentInfo).Version;
            // Values already cached in fields before this wipe stay in memory; only first reads
            // made after it see the cleared prefs.
            if (version.IsNullOrEmpty() || version != currentVersion) {
                PlayerPrefs.DeleteAll();
                Debug.LogErrorFormat(this, "New version '{0}' is not equal old '{1}'!", currentVersion, version);
                SaveKey.Version.Set(currentVersion);
            }
        }

        /// <summary>
        /// Waits one frame, then announces every slot: primary from the first stack entry when a
        /// stack controller exists, and the rest from stored ids.
        /// </summary>
        IEnumerator SendAllSlots() {
            yield return null;
            int primaryId = -1;
            if (ExtensionsBase.Exists(StaticType.StackController)) {
                primaryId = ExtensionsBase.Instance<IStackController>(StaticType.StackController).StackBase.Count > 0 ? ExtensionsBase.Instance<IStackController>(StaticType.StackController).StackBase[0].WeaponID : -1;
            }
            SendSlot(WeaponSlot.Primary, primaryId);
            SendSlot(WeaponSlot.Secondary);
            SendSlot(WeaponSlot.Turret);
            SendSlot(WeaponSlot.Grenade);
            SendSlot(WeaponSlot.Bags);
            SendSlot(WeaponSlot.Boots);
            SendSlot(WeaponSlot.Glasses);
            SendSlot(WeaponSlot.Gloves);
            SendSlot(WeaponSlot.Helmet);
            SendSlot(WeaponSlot.Jacket);
            SendSlot(WeaponSlot.Neck);
            SendSlot(WeaponSlot.Pants);
            SendSlot(WeaponSlot.Vest);
        }

        private void SendSlot(WeaponSlot slot, int id = -1) {
            // -1 means the caller gave no id, so the stored or default id for the slot is used
            // instead.
            if (id == -1)
                id = GetWeaponIdInSlot(slot);
            Event(Message.WeaponChase, slot, id);
        }
    }
}
