/*
 * One language's text for a localization entry. The language defaults to English and the text
 * defaults to "Item".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class TranslatedValue
    {
        public TranslatedValue()
        {
        }

        public TranslatedValue(SystemLanguage language)
        {
            Language = language;
            Value = "TODO: " + language.ToString();
        }

        public TranslatedValue(SystemLanguage language, string value)
        {
            Language = language;
            Value = value;
        }

        [SerializeField]
        private SystemLanguage language = SystemLanguage.English;
        public SystemLanguage Language
        {
            get
            {
                return language;
            }
            set
            {
                language = value;
            }
        }


        [SerializeField]
        private string value = "Item";
        public string Value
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

        /// <summary>
        /// Produces a single-entry dictionary keyed by the language's short code, the same key form
        /// LocalizedItem.Serialize uses.
        /// </summary>
        public Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>() { { Language.ToSmall(), Value } };
        }
    }

}
