/*
 * Static helper extensions shared across the game: list casts between IReference and concrete
 * types, formatting of numbers, times and colors, Transform search and parenting, random picks,
 * rich-text wrapping, shortcuts for save keys and localization, and typed lookup in loose object[]
 * message parameters. Most methods stand alone. A few defer to shared singletons (StaticType
 * instances, ItemsFactory, Saves, ExtensionsBase). The three-digit group formatters in the first
 * part of the file read Application.systemLanguage to choose a comma or a space as the separator.
 * Get<T> is the piece other classes lean on to pull typed values out of the params arrays carried
 * by Message events.
 */
using CyreLor.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Casts every element to T in order, so the list must hold only T items; an element of
        /// another type makes the cast throw.
        /// </summary>
        public static List<T> Convert<T>(this List<IReference> references)
        {
            List<T> items = new List<T>();

            foreach (var item in references)
                items.Add((T)item);

            return items;
        }

        /// <summary>
        /// Upcasts into a new list; a null input yields an empty list rather than null.
        /// </summary>
        public static List<IReference> Convert<T>(this List<T> references) where T : IReference
        {
            List<IReference> items = new List<IReference>();
            if (references != null)
            {
                foreach (var reference in references)
                    items.Add(reference);
            }

            return items;
        }

        public static Vector3 ToUI(this Vector3 world)
        {
            // Divides all three components by the UI instance's K, so the UI singleton must
            // already exist when this is called.
            world /= (float)StaticType.UI.Instance<IUI>().K;
            return world;
        }

        public static Vector2 From3DToUI(this Vector3 world, IMainCamera mainCamera, IUI ui)
        {
            // Returns the viewport point of the world position, with 0..1 spanning the screen; the
            // Vector2 cast drops the depth component.
            Vector2 v2 = (Vector2)mainCamera.Camera.WorldToViewportPoint(world);
            return v2;
        }

        /// <summary>
        /// Shorthand for the generic overload with IUIItem as the result type; the parameters array
        /// is passed on unchanged to ItemsFactory.
        /// </summary>
        public static IUIItem Create(this UIItemType type, Transform root, params object[] parameters)
        {
            return Create<IUIItem>(type, root, parameters);
        }

        public static T Create<T>(this UIItemType type, Transform root, params object[] parameters) where T : IUIItem
        {
            return ItemsFactory.Instance.Create<T>(type, root, parameters);
        }

        /// <summary>
        /// Groups the integer part in threes, e.g. 1234567 gives "1,234,567" in English and "1 234
        /// 567" otherwise; values under 1000 come out as they are.
        /// </summary>
        public static string ToFormatNumberSimple(this double number)
        {
            // Splits the value into groups of three from the lowest group up, prepending each
            // group with a separator, so the string builds from right to left.
            double miniCount = number;
            string s = string.Empty;
            if (miniCount >= 1000)
            {
                while (miniCount > 0)
                {
                    double mini = miniCount % 1000;
                    // Inner groups are zero-padded to three digits, e.g. the 5 in 1005000 becomes
                    // "005". The top group, whose remainder equals the whole rest, stays unpadded.
                    string preparedValue = mini >= 100 || mini == miniCount ? mini.ToString() : mini >= 10 ? "0" + (mini).ToString() : "00" + (mini).ToString();
                    miniCount = Math.Floor(miniCount / 1000);
                    s = preparedValue + (s.IsNullOrEmpty() ? string.Empty : (Application.systemLanguage == SystemLanguage.English ? "," : " ") + s);
                }
            }

            // Negative values also fail the >= 1000 test and fall back to plain ToString here.
            if (s.IsNullOrEmpty())
                s = number.ToString();

            return s;
        }

        /// <summary>
        /// Value "1000000" will convert to "1000k"
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string ToFormatNumber(this double number)
        {
            double miniCount = number;
            int offsetCount = 0;

            // Divides by 1000 until the value is under a million, counting the steps, so at least
            // four digits remain before the suffix; e.g. 1,500,000,000 takes two steps to 1500 and
            // ends as "1,500m" in English.
            while (miniCount >= 1000000)
            {
                miniCount /= 1000;
                offsetCount++;
            }

            string descr = string.Empty;

            // Offset 0, meaning values under a million, gets no suffix, and so does any offset
            // above 9 because no case matches it.
            switch (offsetCount)
            {
                case 1:
                    descr = "k";
                    break;
                case 2:
                    descr = "m";
                    break;
                case 3:
                    descr = "b";
                    break;
                case 4:
                    descr = "t";
                    break;
                case 5:
                    descr = "aa";
                    break;
                case 6:
                    descr = "ab";
                    break;
                case 7:
                    descr = "bb";
                    break;
                case 8:
                    descr = "cc";
                    break;
                case 9:
                    descr = "dd";
                    break;
            }

            string s = string.Empty;
            // The cast drops any fraction left by the divisions, e.g. 2,345,678 becomes 2345.678
            // and then 2345, giving "2,345k".
            long count = (long)miniCount;
            if (count >= 1000)
            {
                while (count > 0)
                {
                    long mini = count % 1000;
                    // Same grouping as ToFormatNumberSimple, but on a long, so the division is
                    // integer and needs no Math.Floor.
                    string preparedValue = mini >= 100 || mini == count ? mini.ToString() : mini >= 10 ? "0" + (mini).ToString() : "00" + (mini).ToString();
                    count /= 1000;
                    s = preparedValue + (s.IsNullOrEmpty() ? string.Empty : (Application.systemLanguage == SystemLanguage.English ? "," : " ") + s);
                }
            }
            else
            {
                s = count.ToString();
            }

            return s + descr;
        }

        public static string ToFormatNumber(this float number)
        {
            return ((double)number).ToFormatNumber();
        }

        public static int GetPow(this double number)
        {
            // Truncates the base-10 logarithm, which for values of 1 and up is the digit count
            // minus one, e.g. 12345 gives 4.
            return (int)Mathf.Log10((float)number);
        }

        public static string ToFormatNumber(this long number)
        {
            return ((double)number).ToFormatNumber();
        }

        public static double CurrentTime()
        {
            return ExtensionsBase.CurrentTime();
        }

        public static Dictionary<int, T> ToDicrionary<T>(this T[] list) where T : IEntity
        {
            // IDs act as keys, so a later element with the same ID overwrites an earlier one.
            Dictionary<int, T> dictionary = new Dictionary<int, T>();
            for (int i = 0; i < list.Length; i++)
                dictionary[list[i].ID] = list[i];
            return dictionary;
        }

        public static Dictionary<int, T> ToDicrionary<T>(this List<T> list) where T : IEntity
        {
            return ToDicrionary(list.ToArray());
        }

        public static void AddSubscriberFromChildren<T>(this MonoBehaviour monoBehaviour, ISender sender) where T : ISubscriber
        {
            // GetComponentInChildren also checks this GameObject itself before its children, and
            // only the first match found is subscribed.
            T subscriber = monoBehaviour.GetComponentInChildren<T>();
            if (subscriber != null)
                sender.AddSubscriber(subscriber);
        }

        public static string GetName(this Component component)
        {
            // Unity's overloaded equality makes a destroyed component count as null here, so the
            // caller gets "NULL" rather than an exception.
            return component == null ? "NULL" : component.name;
        }

        public static WeaponSlot ToSlot(this CustomizeType slot)
        {
            // Several customize types share a slot: Head and Helmet both give Helmet, Body and
            // Jacket give Jacket, Extra and Bags give Bags. ToType therefore cannot always restore
            // the original value.
            switch (slot)
            {
                case CustomizeType.Head:
                    return WeaponSlot.Helmet;
                case CustomizeType.Body:
                    return WeaponSlot.Jacket;
                case CustomizeType.Extra:
                    return WeaponSlot.Bags;
                case CustomizeType.Legs:
                    return WeaponSlot.Pants;
                case CustomizeType.Bags:
                    return WeaponSlot.Bags;
                case CustomizeType.Boots:
                    return WeaponSlot.Boots;
                case CustomizeType.Glasses:
                    return WeaponSlot.Glasses;
                case CustomizeType.Gloves:
                    return WeaponSlot.Gloves;
                case CustomizeType.Helmet:
                    return WeaponSlot.Helmet;
                case CustomizeType.Jacket:
                    return WeaponSlot.Jacket;
                case CustomizeType.Neck:
                    return WeaponSlot.Neck;
                case CustomizeType.Pants:
                    return WeaponSlot.Pants;
                case CustomizeType.Vest:
                    return WeaponSlot.Vest;
                default:
                    return WeaponSlot.None;
            }
        }



        public static CustomizeType ToType(this WeaponSlot slot)
        {
            // Maps each listed slot back to its same-named customize type, so Head, Body, Extra
            // and Legs are never produced; unlisted slots give None.
            switch (slot)
            {
                case WeaponSlot.Bags:
                    return CustomizeType.Bags;
                case WeaponSlot.Boots:
                    return CustomizeType.Boots;
                case WeaponSlot.Glasses:
                    return CustomizeType.Glasses;
                case WeaponSlot.Gloves:
                    return CustomizeType.Gloves;
                case WeaponSlot.Helmet:
                    return CustomizeType.Helmet;
                case WeaponSlot.Jacket:
                    return CustomizeType.Jacket;
                case WeaponSlot.Neck:
                    return CustomizeType.Neck;
                case WeaponSlot.Pants:
                    return CustomizeType.Pants;
                case WeaponSlot.Vest:
                    return CustomizeType.Vest;
                default:
                    return CustomizeType.None;
            }
        }

        public static string ToStringDebug(this object[] parameters)
        {
            // Builds one line per item as "[index]value (Type)" after a leading newline; every
            // element must be non-null because GetType is called on it.
            string s = "\n";
            for (int i = 0; i < parameters.Length; i++)
                s += "[" + i + "]" + parameters[i] + " (" + parameters[i].GetType() + ")\n";
            return s;
        }

        public static string ToStringDebug<T>(this List<T> list)
        {
            string s = "\n";
            for (int i = 0; i < list.Count; i++)
                s += "[" + i + "]" + list[i] + " (" + list[i].GetType() + ")\n";
            return s;
        }

        public static string GetTypeName(this ItemShopType item)
        {
            // Returns a folder-style prefix ending in a slash so a name can be appended. Some
            // types map to differently named folders: vest gives Body/, bags gives Belt/ and
            // helmet gives Hat/.
            switch (item)
            {
                case ItemShopType.ItemGrenade:
                    return "Grenade/";
                case ItemShopType.ItemTurret:
                    return "Turret/";
                case ItemShopType.ItemConsumable:
                    return "Consumable/";
                case ItemShopType.ItemPrimary:
                    return "Primary/";
                case ItemShopType.ItemSecondary:
                    return "Secondary/";
                case ItemShopType.ItemVest:
                    return "Body/";
                case ItemShopType.ItemBags:
                    return "Belt/";
                case ItemShopType.ItemHelmet:
                    return "Hat/";

                default:
                    return "None/";
            }
        }

        public static void SetParent(this Transform transform, Transform parent, Vector3 localPosition, Vector3 localEuler = default)
        {
            // After reparenting, the scale is forced to one and the local position and rotation
            // are overwritten, so whatever world pose SetParent kept is discarded.
            transform.SetParent(parent);
            transform.localScale = Vector3.one;
            transform.localPosition = localPosition;
            transform.localEulerAngles = localEuler;
        }

        public static void SetParentEmpty(this Transform transform, Transform parent)
        {
            // Puts the transform at the parent's origin with zero rotation and unit scale, via the
            // overload above.
            transform.SetParent(parent, Vector3.zero);
        }

        public static string Translate(this string key)
        {
            // When no localization instance is registered, or the key has no entry, the key itself
            // is returned, so the caller still gets a non-empty string.
            if (!StaticType.Localization.Exists())
            {
                return key;
            }

            string text = key;
            if (!StaticType.Localization.Instance<ILocalization>().TryLocalize(key, out text))
            {
                return key;
            }

            return text;
        }

        public static void Set(this SaveKey key, object value)
        {
            // Forwards to Saves.Set, which builds a parameter only for string, int or float
            // values.
            Saves.Set(key, value);
        }

        public static string Get(this SaveKey key, string defaultValue)
        {
            return Saves.Get(key, defaultValue);
        }

        public static int Get(this SaveKey key, int defaultValue)
        {
            return Saves.Get(key, defaultValue);
        }

        public static float Get(this SaveKey key, float defaultValue)
        {
            return Saves.Get(key, defaultValue);
        }

        /// <summary>
        /// Lower-cases the enum name, e.g. a member Red would give "red".
        /// </summary>
        public static string ToStringColor(this RichColor color)
        {
            return color.ToString().ToLower();
        }

        /// <summary>
        /// Only MouseSensitivity has a unit suffix; every other setting shows its bare value.
        /// </summary>
        public static string Suffix(this SettingName setting)
        {
            switch (setting)
            {
                case SettingName.MouseSensitivity:
                    return "%";
                default:
                    return string.Empty;
            }
        }

        public static string ToTime(this int value)
        {
            // Splits seconds into hours, minutes and seconds, e.g. 3725 gives 1, 2 and 5 and
            // formats as "01:02:05". Under an hour the hour part is omitted, so 125 gives "02:05".
            int hours = value / (60 * 60);
            int minuts = (value - (hours * 60 * 60)) / 60;
            int seconds = value % 60;

            return (hours > 0 ? hours.TimeFormat() + ":" : string.Empty) + minuts.TimeFormat() + ":" + seconds.TimeFormat();
        }

        public static string TimeFormat(this int value)
        {
            // Pads values below 10 with a leading zero, e.g. 7 gives "07".
            return value >= 10 ? value.ToString() : "0" + value;
        }

        public static string ToTime(this float value)
        {
            // The cast truncates the fraction, so 59.9 seconds shows as "00:59".
            return ((int)value).ToTime();
        }

        public static string ToTime(this double value)
        {
            return ((int)value).ToTime();
        }

        /// <summary>
        /// The List constructor copies the elements, so later changes to the array or the list
        /// don't affect each other.
        /// </summary>
        public static List<T> ToList<T>(this T[] array)
        {
            return new List<T>(array);
        }

        public static string ToHex(this Color color)
        {
            // Channels are scaled to 0..255 and truncated, and alpha is left out; e.g. (1, 0.5, 0)
            // gives 255, 127, 0 and "#FF7F00".
            var hex = "#" + ((int)(color.r * 255)).ToString("X2") + ((int)(color.g * 255)).ToString("X2") + ((int)(color.b * 255)).ToString("X2");
            return hex;
        }

        public static int Round(this int value, int power)
        {
            // Rounds to the nearest multiple of 10^power, e.g. 1234 with power 2 divides to 12.34,
            // rounds to 12 and multiplies back to 1200.
            int k = (int)Mathf.Pow(10, power);
            return (int)Mathf.Round((float)value / k) * (int)Mathf.Pow(10, power);
        }

        public static float Round(this float value, int power)
        {
            // Here power counts the decimal places kept, e.g. 3.14159 with power 2 scales to
            // 314.159, rounds to 314 and divides back to 3.14.
            float k = Mathf.Pow(10, power);
            return Mathf.Round(value * k) / k;
        }

        public static double Round(this double value, int power)
        {
            double k = Math.Pow(10, power);
            return Math.Round(value * k) / k;
        }

        public static string GetTimeString(this DateTime dateTime)
        {
            // Produces 24-hour HH:mm:ss with each part zero-padded to two digits.
            string str = (dateTime.Hour < 10 ? "0" : string.Empty) + dateTime.Hour + ":" +
                          (dateTime.Minute < 10 ? "0" : string.Empty) + dateTime.Minute + ":" +
                          (dateTime.Second < 10 ? "0" : string.Empty) + dateTime.Second;
            return str;
        }

        /// <summary>
        /// Joins elements from startIndex onward, each preceded by a newline, and a maxCount of -1
        /// means no limit. E.g. eight elements with the defaults give elements 5, 6 and 7, and
        /// maxCount 2 stops after 5 and 6.
        /// </summary>
        public static string Concat(this string[] value, int startIndex = 5, int maxCount = -1)
        {
            if (value == null)
                return string.Empty;

            var mess = string.Empty;
            if (maxCount == -1)
                maxCount = value.Length;

            // The upper bound uses Length - startIndex, so the loop never reads past the end; a
            // startIndex beyond the end gives an empty string.
            for (int i = startIndex; i < startIndex + Mathf.Min(maxCount, value.Length - startIndex); i++)
                mess += ("\n" + value[i]);
            return mess;
        }

        public static string GetName<T>(this T target) where T : UnityEngine.Object
        {
            if (target == null)
                return "NULL";
            return target.name;
        }

        public static float AngleSigned(this Vector3 v1, Vector3 v2, Vector3 n)
        {
            // Atan2 of the cross product's component along n and of the dot product gives the
            // angle from v1 to v2 in degrees, from -180 to 180. It is positive when the cross
            // product of v1 and v2 points along n.
            return Mathf.Atan2(
                Vector3.Dot(n, Vector3.Cross(v1, v2)),
                Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Checks the direct children first. If one matches, only that first matching child is
        /// returned and no deeper level is searched; otherwise each child's subtree is searched and
        /// all its hits are collected.
        /// </summary>
        public static List<Transform> FindRecursivelyArray(this Transform transform, string name)
        {
            if (transform == null)
                return new List<Transform>();

            List<Transform> result = new List<Transform>();
            var find = transform.Find(name);
            if (find != null)
            {
                result.Add(find);
            }
            else
                foreach (Transform child in transform)
                {
                    result.AddRange(child.FindRecursivelyArray(name));
                }
            return result;
        }

        public static Transform FindRecursively(this Transform transform, string name)
        {
            // Depth-first search that tries direct children before descending and returns the
            // first match; it returns null when no descendant has the name.
            var find = transform.Find(name);
            if (find == null)
            {
                foreach (Transform child in transform)
                {
                    find = child.FindRecursively(name);
                    if (find != null)
                    {
                        return find;
                    }
                }
            }
            return find;
        }

        public static T GetOrAdd<T>(this GameObject gameObject) where T : Component
        {
            // Unity's null check on the fetched component decides whether to add a new one, so at
            // most one component is added per call.
            var result = gameObject.GetComponent<T>();
            if (result == null)
                result = gameObject.AddComponent<T>();
            return result;
        }

        public static T RandomElement<T>(this IEnumerator<T> collection)
        {
            // Walks the enumerator once to count the items, rewinds it with Reset, then steps
            // forward a random 1..count times and returns the item reached. The enumerator must
            // support Reset and yield the same items on the second pass.
            if (collection == null)
                return default;

            int possibilityCount = 0;
            while (collection.MoveNext())
            {
                possibilityCount++;
            }

            if (possibilityCount == 0)
                return default;

            collection.Reset();

            // The int Range excludes its upper bound, so this picks from 1 to possibilityCount
            // inclusive.
            int selectedVariant = UnityEngine.Random.Range(1, possibilityCount + 1);

            while (selectedVariant > 0 && collection.MoveNext())
                selectedVariant--;

            return collection.Current;
        }

        public static T RandomWeightElement<T>(this List<T> parameters, List<int> weights = null)
        {
            if (parameters == null || parameters.Count == 0)
                return default;

            // With no weights given, 200, 100 and 50 are used for the first three items.
            if (weights == null)
            {
                weights = new List<int>() { 200, 100, 50 };
            }

            // Weights are padded with 10 for each extra item or trimmed from the end, leaving
            // exactly one weight per item; a list passed by the caller is changed in place.
            int difference = parameters.Count - weights.Count;
            if (difference > 0)
            {
                for (int i = 0; i < difference; i++)
                    weights.Add(10);
            }
            else
                for (int i = 0; i < -difference; i++)
                    weights.RemoveAt(weights.Count - 1);

            int maxPoints = 0;
            for (int i = 0; i < weights.Count; i++)
            {
                maxPoints += weights[i];
            }

            // Picks a point below the total, then subtracts weights in order until the remainder
            // drops to that point. With the defaults the total is 350, so points 150..349 give
            // item 0, points 50..149 give item 1 and points 0..49 give item 2, matching odds of
            // 200, 100 and 50 out of 350.
            int pointAim = UnityEngine.Random.Range(0, maxPoints);
            for (int i = 0; i < weights.Count; i++)
            {
                maxPoints -= weights[i];
                if (maxPoints <= pointAim)
                {
                    return parameters[i];
                }
            }

            int random = UnityEngine.Random.Range(0, parameters.Count);
            return parameters[random];
        }

        public static T RandomElement<T>(this List<T> parameters)
        {
            if (parameters == null || parameters.Count == 0)
                return default;

            // Uniform pick; the int Range excludes Count, so the index stays valid.
            return parameters[UnityEngine.Random.Range(0, parameters.Count)];
        }

        public static T RandomElement<T>(this T[] parameters)
        {
            if (parameters == null || parameters.Length == 0)
                return default;

            return parameters[UnityEngine.Random.Range(0, parameters.Length)];
        }

        /// <summary>
        /// Always groups with a space whatever the system language, e.g. 1234567 gives "1 234 567";
        /// values under 1000, including negatives, return plain ToString.
        /// </summary>
        public static string FormatNumber(this long value)
        {
            if (value < 1000)
                return value.ToString();

            string result = string.Empty;
            while (value > 0)
            {
                var miniElement = value % 1000;

                // The top group, where value is under 1000, stays unpadded, and lower groups are
                // padded to three digits.
                var test = value < 1000 ? miniElement.ToString() :
                miniElement >= 100 ? miniElement.ToString() :
                miniElement >= 10 ? "0" + miniElement.ToString() : "00" + miniElement.ToString();

                if (result.IsNullOrEmpty())
                {
                    result = test;
                }
                else
                    result = test + " " + result;

                value /= 1000;
            }
            return result;
        }

        public static string FormatString(this string need, string format)
        {
            //Parse
            Dictionary<TextParameter, string> parameters = new Dictionary<TextParameter, string>();
            // Expects "key:value" pairs separated by semicolons, such as
            // "color:red;size:20;style:b,i". Keys are case-insensitive and unknown keys are
            // ignored, while a known key without a colon, or given twice, makes the parsing throw.
            var separators = format.Split(';');
            for (int i = 0; i < separators.Length; i++)
            {
                var item = separators[i].Split(':');
                if (item[0].ToLower() == "color")
                    parameters.Add(TextParameter.Color, item[1]);
                if (item[0].ToLower() == "size")
                    parameters.Add(TextParameter.Size, item[1]);
                if (item[0].ToLower() == "style")
                    parameters.Add(TextParameter.Style, item[1]);

            }

            return FormatString(need, parameters);
        }

        public static string FormatString(this string need, Dictionary<TextParameter, string> parameters)
        {
            string result = need;

            // Each tag wraps the result so far: color is innermost, then size, then the style tags
            // in listed order. So "Hi" with color red and style b,i becomes
            // "<i><b><color=red>Hi</color></b></i>".
            if (parameters.ContainsKey(TextParameter.Color))
                result = $"<color={parameters[TextParameter.Color]}>{result}</color>";

            if (parameters.ContainsKey(TextParameter.Size))
                result = $"<size={parameters[TextParameter.Size]}>{result}</size>";

            if (parameters.ContainsKey(TextParameter.Style))
            {
                var element = parameters[TextParameter.Style].Split(',');
                for (int i = 0; i < element.Length; i++)
                {
                    result = $"<{element[i]}>{result}</{element[i]}>";
                }
            }

            return result;
        }

        /// <summary>
        /// Applies the layer to this object and recursively to every descendant; a null object is
        /// ignored.
        /// </summary>
        public static void SetLayer(this GameObject gameObject, int layer)
        {
            if (gameObject == null)
                return;

            gameObject.layer = layer;
            foreach (Transform child in gameObject.transform) child.gameObject.SetLayer(layer);
        }

        /// <summary>
        /// Scans the parameters in order, skipping nulls, and counts those whose runtime type is
        /// assignable to T or from T. It returns the match at position index, or default(T) when
        /// there are fewer matches. E.g. with (true, Page.Battle), Get&lt;Page&gt;() gives
        /// Page.Battle and Get&lt;bool&gt;() gives true.
        /// </summary>
        public static T Get<T>(this object[] parameters, int index = 0)
        {
            T result = default;
            int inner = -1;
            var typeClass = typeof(T);

            var typeT = typeClass;
            for (int i = 0; i < parameters.Length; i++)
            {
                if (parameters[i] == null)
                    continue;

                Type type = parameters[i].GetType();
                if (typeT.IsAssignableFrom(type) || type.IsAssignableFrom(typeT) || type.IsSubclassOf(typeClass))
                {
                    inner++;
                    if (inner == index)
                    {
                        result = (T)parameters[i];
                        break;
                    }
                }
            }
            return result;
        }
    }
}
