using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// One named stat. The name is serialized as a long, and the value as a nested Clamper
    /// dictionary.
    /// </summary>
    [System.Serializable]
    public class Setting : Reference
    {
        [SerializeField]
        private SettingName settingName = SettingName.None;
        [SerializeField]
        private Clamper value = null;
        public Setting(SettingName name, Clamper value) : base(null)
        {   
            settingName = name;
            this.value = value;
        }
        public Setting()
        {
        }
        public Setting(Dictionary<string, object> dictionary) : base(dictionary)
        {
        }
        public SettingName SettingName
        {
            get
            {
                return settingName;
            }
            set
            {
                settingName = value;
            }
        }
        public Clamper Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }
        public override ReferenceType Type
        {
            get
            {
                return ReferenceType.Settings;
            }
        }
        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> _dict = base.Serialize();
            // The id is the one Deserealize gives, so a collection keeps each setting apart even
            // when it was filled without ids.
            _dict["id"] = "settings." + settingName;
            _dict["settingName"] = (long)settingName;
            // value must be non-null when serializing.
            _dict["value"] = value.Serialize();
            return _dict;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            if (dictionary == null) {
                return;
            }
            base.Deserealize(dictionary);
            settingName = (SettingName)dictionary.Extract<long>("settingName");
            value = new Clamper(dictionary.Extract<Dictionary<string, object>>("value"));
            // The Id is rebuilt from the enum name after loading, as "settings." plus that name.
            Id = "settings." + settingName;
        }
        public string ToPercent()
        {
            // Current is scaled to a percentage with one decimal place. For example, 0.1234 gives
            // "12.3".
            return (value.current * 100).Round(1).ToString();
        }
    }
    /// <summary>
    /// Named stat collection: a serialized list plus a lookup dictionary built on first access.
    /// </summary>
    [System.Serializable]
    public class Settings : ReferenceCollection
    {
        [SerializeField]
        private List<Setting> list;
        public override List<IReference> Items
        {
            get
            {
                if (list == null) {
                    list = new List<Setting>();
                }
                return list.Convert<Setting>();
            }
        }
        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new Setting(dictionary);
        }
        private Dictionary<SettingName, Setting> dictionary;
        public Dictionary<SettingName, Setting> Dictionary
        {
            get
            {
                // The lookup is built once. On duplicate names only the first entry is kept.
                // Afterwards only Set and Remove keep it in step with List.
                if (dictionary == null) {
                    dictionary = new Dictionary<SettingName, Setting>();
                    for (int i = 0; i < List.Count; i++) { 
                        if (!dictionary.ContainsKey(List[i].SettingName)){
                            dictionary.Add(List[i].SettingName, List[i]);
                        }
                    }
                }
                return dictionary;
            }
        }
        public List<Setting> List
        {
            get
            {
                if (list == null) {
                    list = new List<Setting>();
                }
                return list;
            }
        }
        public int Count
        {
            get
            {
                return List.Count;
            }
        }
        /// <summary>
        /// Two-slot cache for the first two distinct names read. Slots are cleared when stored
        /// values are replaced or removed.
        /// </summary>
        private Clamper lastFirstValue;
        private Clamper lastSecondValue;
        private SettingName lastFirstName = SettingName.None;
        private SettingName lastSecondName = SettingName.None;
        private void ClearCache()
        {
            lastFirstName = SettingName.None;
            lastSecondName = SettingName.None;
            lastFirstValue = null;
            lastSecondValue = null;
        }
        public Clamper this[SettingName name]
        {
            get
            {
                Setting setting = null;
                if(lastFirstName == name)
                {
                    return lastFirstValue;
                }
                if(lastSecondName == name)
                {
                    return lastSecondValue;
                }
                if (Dictionary.TryGetValue(name, out setting)) {
                    if(lastFirstName == SettingName.None)
                    {
                        lastFirstName = name;
                        lastFirstValue = setting.Value;
                    }
                    else if(lastSecondName == SettingName.None)
                    {
                        lastSecondName = name;
                        lastSecondValue = setting.Value;
                    }
                    return setting.Value;
                }
                // An unknown name yields a new Clamper(0) that is not stored, so changes to it are
                // lost.
                return new Clamper(0);
            }
            set
            {
                // An existing entry has its values copied in. A new name is stored with this
                // instance.
                Set(name, value);
                if(lastFirstName == name)
                {
                    lastFirstValue = Dictionary[name].Value;
                }
                if (lastSecondName == name)
                {
                    lastSecondValue = Dictionary[name].Value;
                }
            }
        }
        public void InitPeriodicImpacts(SettingsContainer container)
        {
        }
        public Settings()
        {
        }
        public Settings(Dictionary<string, object> dictionary) : base(dictionary)
        {
        }
        /// <summary>
        /// Each element must be a Dictionary&lt;string, object&gt;, otherwise the cast throws.
        /// </summary>
        public Settings(object[] settings)
        {
            for (int i = 0; i < settings.Length; i++)
            {
                UnityEngine.Debug.LogError(settings[i].GetType());
                List.Add(new Setting((Dictionary<string, object>)settings[i]));
            }
        }
        public Settings(List<object> settings) : this(settings.ToArray())
        {
        }
        public Settings Clone()
        {
            // Every value is cloned, so the copy shares no Clamper with the source.
            Settings _settings = new Settings();
            for (int i = 0; i < Count; i++)
            {
                _settings.Set(List[i].SettingName, List[i].Value.Clone());
            }

            return _settings;
        }
        public void Set(SettingName name, Clamper value)
        {
            Setting setting = null;
            if (Dictionary.TryGetValue(name, out setting))
            {
                setting.Value.Set(value);
            }
            else
            {
                // A new entry keeps the passed Clamper instance itself and is added to both the
                // list and the lookup.
                setting = new Setting(name, value);
                Dictionary.Add(name, setting);
                List.Add(setting);
            }
        }
        public bool Contains(SettingName setting)
        {
            return Dictionary.ContainsKey(setting);
        }
        /// <summary>
        /// These operators modify and return the left operand; no new collection is made. Names
        /// present only on the right are ignored.
        /// </summary>
        public static Settings operator +(Settings one, Settings two)
        {
            for (int i = 0; i < two.Count; i++)
            {
                SettingName _setting = two.List[i].SettingName;
                if (one.Contains(_setting))
                {
                    one[_setting] += two.List[i].Value;
                }
            }
            return one;
        }
        public static Settings operator *(Settings one, float value)
        {
            for (int i = 0; i < one.Count; i++)
            {
                // Scales every stored value in place.
                one.List[i].Value *= value;
            }
            one.ClearCache();
            return one;
        }
        public static Settings operator /(Settings one, float value)
        {
            for (int i = 0; i < one.Count; i++)
            {
                one.List[i].Value /= value;
            }
            one.ClearCache();
            return one;
        }
        public static Settings operator -(Settings one, Settings two)
        {
            for (int i = 0; i < two.Count; i++)
            {
                SettingName setting = two.List[i].SettingName;
                if (one.Contains(setting))
                {
                    one[setting] -= two.List[i].Value;
                }
            }
            return one;
        }
        public void Multyply(float koef)
        {
            for (int i = 0; i < Count; i++)
            {
                List[i].Value *= koef;
            }
            ClearCache();
        }
        public void Multyply(Settings sets)
        {
            for (int i = 0; i < sets.Count; i++)
            {
                SettingName setting = sets.List[i].SettingName;
                if (Contains(setting))
                {
                    // Multiplies by the other stat's value cast to float.
                    this[setting] *= (float)sets.List[i].Value;
                }
            }
        }
        public void Addition(Settings sets)
        {
            for (int i = 0; i < sets.Count; i++)
            {
                SettingName setting = sets.List[i].SettingName;
                if (Contains(setting))
                {
                    this[setting] += sets.List[i].Value;
                }
            }
        }
        /// <summary>
        /// Adds only names missing here, and the added entries share the other collection's Clamper
        /// instances.
        /// </summary>
        public void Contact(Settings sets)
        {
            for (int i = 0; i < sets.Count; i++)
            {
                if (!Contains(sets.List[i].SettingName))
                {
                    Set(sets.List[i].SettingName, sets.List[i].Value);
                }
            }
        }
        public void AdditionByPercent(Settings delta)
        {
            for (int i = 0; i < delta.Count; i++)
            {
                SettingName setting = delta.List[i].SettingName;
                Setting _setting = null;
                if (Dictionary.TryGetValue(setting, out _setting))
                {
                    _setting.Value.AdditionByPercent(delta.List[i].Value);
                }
            }
        }
        public void Koef(Settings sets)
        {
            for (int i = 0; i < Count; i++)
            {
                Setting setting = null;
                if (sets.Dictionary.TryGetValue(List[i].SettingName, out setting))
                {
                    Clamper value = List[i].Value;
                    // Adds Max × the other stat's Percent. For example, Max 100 with Percent 0.2
                    // adds 20. Refresh and Reset then run at the upper and lower bounds.
                    value.current += value.Max * setting.Value.Percent;
                    if (value.Peaked)
                    {
                        value.Refresh();
                    }
                    if (value.Minimum)
                    {
                        value.Reset();
                    }
                    if (List[i].SettingName == SettingName.Cage)
                    {
                        // Cage is truncated toward zero, so 3.7 becomes 3.
                        value.current = (int)value.current;
                    }
                }
            }
        }
        public void Remove(SettingName name)
        {
            Setting setting = null;
            if (Dictionary.TryGetValue(name, out setting))
            {
                // Removed from both the lookup and the list.
                Dictionary.Remove(name);
                List.Remove(setting);
                ClearCache();
            }
        }
        /// <summary>
        /// Only names already present are overwritten; no new entries are added.
        /// </summary>
        public void Replace(Settings sets)
        {
            for (int i = 0; i < sets.Count; i++)
            {
                Setting setting = null;
                if (Dictionary.TryGetValue(sets.List[i].SettingName, out setting))
                {
                    setting.Value.Set(sets.List[i].Value);
                }
            }
        }
        public override string ToString()
        {
            string _names = string.Empty;
            for (int i = 0; i < Count; i++)
            {
                _names += List[i].SettingName.ToString() + ": " + List[i].Value.ToString() + "\n";
            }
            return _names;
        }
        public override void Save(List<IReference> list)
        {
            // Replaces the list only. An already built lookup is not rebuilt.
            this.list = list.Convert<Setting>();
        }
    }

    /// <summary>
    /// Serialized local position and rotation for one model point type.
    /// </summary>
    [System.Serializable]
    public class ModelPointSettings
    {
        [SerializeField]
        private ModelPointType type;
        [SerializeField]
        private new string name = "ThirdPerson";
        [SerializeField]
        private Vector3 localPosition = new Vector3();
        [SerializeField]
        private Vector3 localEuler = new Vector3();
        public ModelPointType Type
        {
            get
            {
                return type;
            }
        }
        public Vector3 LocalPosition
        {
            get
            {
                return localPosition;
            }
        }
        public Vector3 LocalEuler
        {
            get
            {
                return localEuler;
            }
        }
    }
}
