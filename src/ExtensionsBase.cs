/*
 * Static helpers shared across the code: an epoch-seconds clock cached per frame and mapping
 * between SystemLanguage and short codes. StaticType shortcuts reach registered instances through
 * StaticContainer, and a ReferenceType leads to its reference collection and its saved data
 * collection. Extract reads typed values out of loosely typed dictionaries, logging missing keys
 * and failed casts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CyreLor
{
    public static class ExtensionsBase
    {
        public static DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public static float lastTimeGet;
        public static double lastTime;

        /// <summary>
        /// Epoch seconds are cached per frame. Time.unscaledTime does not change within a frame, so
        /// repeated calls share one value.
        /// </summary>
        public static double CurrentTime()
        {
            float fix = Time.unscaledTime;
            // The lastTime != 0 test forces a real reading on the first call, when unscaledTime
            // may still equal the default 0 of lastTimeGet.
            if (lastTimeGet == fix && lastTime != 0)
            {
                return lastTime;
            }
            lastTimeGet = fix;

            lastTime = (DateTime.UtcNow - epochStart).TotalSeconds;
            return lastTime;
        }

        /// <summary>
        /// Listed languages get fixed codes that ToLanguage maps back; any other value becomes its
        /// lowercase enum name, so Dutch gives 'dutch'.
        /// </summary>
        public static string ToSmall(this SystemLanguage lanuage)
        {
            switch (lanuage)
            {
                case SystemLanguage.Russian: return "RU";
                case SystemLanguage.English: return "EN";
                case SystemLanguage.French: return "FR";
                case SystemLanguage.Spanish: return "ES-EU";
                case SystemLanguage.Italian: return "IT";
                case SystemLanguage.ChineseSimplified: return "ZN";
                case SystemLanguage.German: return "DE";
                case SystemLanguage.Japanese: return "JA";
                case SystemLanguage.Korean: return "KO";
                case SystemLanguage.Portuguese: return "PT-EU";
                case SystemLanguage.Thai: return "TH";
                case SystemLanguage.Turkish: return "TR";
                default: return lanuage.ToString().ToLower();
            }
        }
        public static SystemLanguage ToLanguage(this string lanuage)
        {
            switch (lanuage)
            {
                case "RU": return SystemLanguage.Russian;
                case "EN": return SystemLanguage.English;
                case "FR": return SystemLanguage.French;
                case "ES-EU": return SystemLanguage.Spanish;
                case "IT": return SystemLanguage.Italian;
                case "ZN": return SystemLanguage.ChineseSimplified;
                case "DE": return SystemLanguage.German;
                case "JA": return SystemLanguage.Japanese;
                case "KO": return SystemLanguage.Korean;
                case "PT-EU": return SystemLanguage.Portuguese;
                case "TH": return SystemLanguage.Thai;
                case "TR": return SystemLanguage.Turkish;
            }

            // Codes outside the table are parsed as enum names ignoring case, so 'dutch' gives
            // Dutch. A numeric string parses to that enum value, while null or an unknown name
            // lands in the catch and gives Afrikaans.
            try { return (SystemLanguage)Enum.Parse(typeof(SystemLanguage), lanuage, true); }
            catch { return SystemLanguage.Afrikaans; }
        }

        #region Static



        /// <summary>
        /// Has no Exists check, unlike the helpers below, so the slot must hold an ISender.
        /// </summary>
        public static void Event(this StaticType staticType, Message message, params object[] parameters)
        {
            ((ISender)staticType.Instance()).Event(message, parameters);
        }
        /// <summary>
        /// This and the two subscriber helpers below silently do nothing when the slot is empty or
        /// its instance reports IsEmpty.
        /// </summary>
        public static void Reaction(this StaticType staticType, Message message, params object[] parameters)
        {
            if (!staticType.Exists())
            {
                return;
            }

            ((ISubscriber)staticType.Instance()).Reaction(message, parameters);
        }

        public static void AddSubscriber(this StaticType staticType, ISubscriber subscriber)
        {
            if (!staticType.Exists())
            {
                return;
            }

            staticType.Instance().AddSubscriber(subscriber);
        }
        public static void RemoveSubscriber(this StaticType staticType, ISubscriber subscriber)
        {
            if (!staticType.Exists())
            {
                return;
            }

            staticType.Instance().RemoveSubscriber(subscriber);
        }

        /// <summary>
        /// Sends to each subscriber in turn. Count is read on every pass, so a subscriber added
        /// during a Reaction is also called in the same pass; one that removes itself does not
        /// make the next one miss the message.
        /// </summary>
        public static void Event(this List<ISubscriber> subscribers, Message message, object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                ISubscriber current = subscribers[i];
                current.Reaction(message, parameters);

                // IndexOf finds the current subscriber again after its call. If it is still at or
                // before i, the loop resumes just after it; if it is gone, i-- makes the element
                // that slid into slot i come next. In [A, B, C], A removing itself at i = 0 gives
                // index -1, so i becomes -1 and the increment reaches B at 0.
                int index = subscribers.IndexOf(current);
                if (index >= 0 && index <= i)
                {
                    i = index;
                }
                else
                {
                    i--;
                }
            }
        }

        public static bool Exists(this StaticType staticType)
        {
            IStatic t = StaticContainer.Get(staticType);
            return t != null && !t.IsEmpty;
        }
        public static T Instance<T>(this StaticType staticType) where T : IStatic
        {
            return StaticContainer.Get<T>(staticType);
        }
        public static IStatic Instance(this StaticType staticType)
        {
            return StaticContainer.Get(staticType);
        }

        #endregion

        #region ExtensionMethods


        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        #endregion

        #region Containers

        public static T GetRef<T>(this ReferenceType type, string id) where T : ReferenceBase
        {
            ReferenceCollection collection = GetRefs<ReferenceCollection>(type);
            if (collection == null)
            {
                return null;
            }
            T reference = collection.GetRef<T>(id);
            return reference;
        }
        /// <summary>
        /// Returns null without a log when the ReferencesContainer slot gives null, so GetRef also
        /// returns null quietly.
        /// </summary>
        public static T GetRefs<T>(this ReferenceType type) where T : ReferenceCollection
        {
            IReferencesContainer container = StaticType.ReferencesContainer.Instance<IReferencesContainer>();
            if (container == null)
            {
                return null;
            }
            return container.GetRefs<T>(type);
        }

        /// <summary>
        /// GetItem looks up by ReferenceId, so id here is the reference entry's id, as
        /// ReferenceBase.Data passes it.
        /// </summary>
        public static T GetData<T>(this ReferenceType type, string id) where T : Data
        {
            DataCollection dataCollection = GetDatas<DataCollection>(type);
            if (dataCollection == null)
            {
                Debug.LogErrorFormat("Data collection of '{0}' is null", type);
                return null;
            }
            return dataCollection.GetItem<T>(id);
        }

        public static T GetDatas<T>(this ReferenceType type) where T : DataCollection
        {
            // The ProfileCommon instance must also implement IPayer, which is asked for the
            // collection.
            IProfileCommon control = StaticType.ProfileCommon.Instance<IProfileCommon>();
            if (control == null)
            {
                return null;
            }
            return ((IPayer)control).GetDatas<T>(type);
        }

        #endregion

        public static T Extract<T>(this Dictionary<string, object> dictionary, string key)
        {
            if (dictionary == null)
            {
                Debug.LogErrorFormat("Dictionary is null! '{0}'", key);
                return default(T);
            }

            object value = null;
            if (!dictionary.TryGetValue(key, out value))
            {
                Debug.LogWarningFormat("Key was not found '{0}'", key);
                return default(T);
            }

            T castedValue = default(T);

            // Enum targets expect the value stored as a name, parsed ignoring case ('english'
            // gives English for SystemLanguage). This branch is outside the try, so a non-string
            // value or unknown name is not caught here.
            if (typeof(T).IsEnum)
            {
                castedValue = (T)(Enum.Parse(typeof(T), (string)value, true));
            }
            else
            {
                try
                {
                    // Unboxing needs the exact boxed type: a boxed int read as long fails, logs
                    // and returns 0. A null value read as a value type also lands in the catch and
                    // gives default(T).
                    castedValue = (T)value;
                }
                catch
                {
                    Debug.LogErrorFormat("Can't convert '{0}' to format '{1}', it '{2}'", key, typeof(T), value == null ? null : value.GetType());
                    return castedValue;
                }
            }

            return castedValue;
        }
    }
}
