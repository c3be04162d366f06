/*
 * A localization entry: a key plus one translated value per language, kept in a serialized list
 * with a language lookup built on first use. It converts to and from a dictionary keyed by each
 * language's short code. Placeholders are skipped on the way out, and incoming values update
 * existing entries or are appended.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class LocalizedItem
    {
        public LocalizedItem()
        {
        }

        public LocalizedItem(string key, LocalizationType type, List<SystemLanguage> languages)
        {
            Key = key;

            for (int i = 0; i < languages.Count; i++)
            {
                Values.Add(new TranslatedValue(languages[i]));
            }
        }

        public LocalizedItem(string key, Dictionary<string, object> values)
        {
            Key = key;

            Deserealize(values);
        }

        [SerializeField] private string key = string.Empty;
        public string Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }

        [SerializeField] private List<TranslatedValue> values = new List<TranslatedValue>();
        public List<TranslatedValue> Values
        {
            get
            {
                return values;
            }
            set
            {
                values = value;
            }
        }

        /// <summary>
        /// Built once from Values on first access. If a language appears twice, the later entry
        /// wins here, while GetValue scans the list and returns the first.
        /// </summary>
        private Dictionary<SystemLanguage, TranslatedValue> localizedValues;
        public Dictionary<SystemLanguage, TranslatedValue> LocalizedValues
        {
            get
            {
                if (localizedValues == null)
                {
                    localizedValues = new Dictionary<SystemLanguage, TranslatedValue>();

                    for (int i = 0; i < Values.Count; i++)
                    {
                        localizedValues[Values[i].Language] = Values[i];
                    }
                }


                return localizedValues;
            }
        }


        public TranslatedValue GetValue(SystemLanguage language)
        {
            for (int i = 0; i < Values.Count; i++)
            {
                if (Values[i].Language == language)
                {
                    return Values[i];
                }
            }

            return null;
        }


        /// <summary>
        /// A case-sensitive substring test on the key; an empty search string matches every key.
        /// </summary>
        public bool Contains(string value)
        {
            return (Key.IndexOf(value) >= 0);
        }


        public Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> obj = new Dictionary<string, object>();

            foreach (var value in values)
            {
                if (value.Value.Contains("TODO"))
                {
                    continue;
                }

                // A repeated short code makes Add throw.
                obj.Add(value.Language.ToSmall(), value.Value);
            }

            return obj;
        }

        public void Deserealize(Dictionary<string, object> dictionary)
        {
            foreach (var pair in dictionary)
            {
                var language = pair.Key.ToLanguage();

                TranslatedValue translatedValue = null;

                // Unknown languages are added to both the list and the cache so the two stay in
                // step; known languages have their text replaced in place.
                if (!LocalizedValues.TryGetValue(language, out translatedValue))
                {
                    translatedValue = new TranslatedValue(language, pair.Value.ToString());

                    Values.Add(translatedValue);

                    LocalizedValues[language] = translatedValue;
                }

                else
                {
                    translatedValue.Language = language;
                    translatedValue.Value = pair.Value.ToString();
                }      
            }
        }
    }

}
