using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The translation service (StaticType.Localization). Its texts are read once from the text
    /// files of a Resources folder (one per game), each {key: {short language code: text}}, one
    /// LocalizedItem per key. A key is translated into the system language, else into English.
    /// </summary>
    public class Localization : StaticBehaviour, ILocalization
    {
        [SerializeField] private string path = "Localization";

        private Dictionary<string, LocalizedItem> items;
        private List<SystemLanguage> languages;

        public override StaticType StaticType => StaticType.Localization;

        /// <summary>
        /// Every language that some key has a text for, in the order first met.
        /// </summary>
        public List<SystemLanguage> GetAvailableLanguages()
        {
            Load();
            return languages;
        }

        public bool TryLocalize(string key, out string text)
        {
            Load();
            text = key;
            LocalizedItem item;
            if (key == null || !items.TryGetValue(key, out item))
            {
                return false;
            }
            TranslatedValue value = item.GetValue(Application.systemLanguage) ?? item.GetValue(SystemLanguage.English);
            if (value == null)
            {
                return false;
            }
            text = value.Value;
            return true;
        }

        private void Load()
        {
            if (items != null)
            {
                return;
            }
            items = new Dictionary<string, LocalizedItem>();
            languages = new List<SystemLanguage>();
            foreach (TextAsset file in Resources.LoadAll<TextAsset>(path))
            {
                foreach (var pair in JsonHelper.FromJSON(file.text))
                {
                    var item = new LocalizedItem(pair.Key, (Dictionary<string, object>)pair.Value);
                    items[pair.Key] = item;
                    foreach (var value in item.Values)
                    {
                        if (!languages.Contains(value.Language))
                        {
                            languages.Add(value.Language);
                        }
                    }
                }
            }
        }
    }
}
