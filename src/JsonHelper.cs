/*
 * Converts JSON text to and from nested plain CLR values with Newtonsoft.Json. ToJSON serializes a
 * dictionary directly. FromJSON reads the text into a token tree and hands it to ToPlain, which
 * walks it recursively and rebuilds each node as a dictionary, list or scalar.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CyreLor
{
    /// <summary>
    /// JSON text to and from the plain dictionaries the data classes read: objects become
    /// Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, integers long, other numbers double.
    /// </summary>
    public static class JsonHelper
    {
        public static string ToJSON(Dictionary<string, object> data)
        {
            return JsonConvert.SerializeObject(data);
        }

        public static Dictionary<string, object> FromJSON(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                // Null or empty text gives null rather than an empty dictionary.
                return null;
            }

            // Date-like strings stay strings.
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                // A top-level array or scalar fails the as-cast, so it also gives null.
                return ToPlain(JToken.ReadFrom(reader)) as Dictionary<string, object>;
            }
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                // Objects and arrays recurse, so nesting of any depth comes back as nested
                // dictionaries and lists.
                case JTokenType.Object:
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        dictionary[property.Name] = ToPlain(property.Value);
                    }
                    return dictionary;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken item in (JArray)token)
                    {
                        list.Add(ToPlain(item));
                    }
                    return list;
                case JTokenType.Integer:
                    // Every integer is boxed as long, so a value of 5 reads back as 5L and needs a
                    // long cast, not an int cast.
                    return token.Value<long>();
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                case JTokenType.String:
                    return (string)token;
                // Any other token kind comes back as its JSON text.
                default:
                    return token.ToString();
            }
        }
    }
}
