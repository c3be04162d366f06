// Stand-in for Unity IAP's MiniJson: decodes JSON into Dictionary<string, object>, List<object>, string, long, double, bool or null.
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public static class MiniJson
    {
        /// <summary>Returns null for text that isn't JSON.</summary>
        public static object JsonDecode(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                // By default JsonDocument refuses nesting deeper than 64 levels, so such text
                // gives null here, whereas the MiniJSON decoder has no depth limit.
                using (var document = JsonDocument.Parse(json))
                {
                    return Convert(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Convert(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var property in element.EnumerateObject())
                    {
                        dictionary[property.Name] = Convert(property.Value);
                    }
                    return dictionary;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in element.EnumerateArray())
                    {
                        list.Add(Convert(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    return element.TryGetInt64(out var integer) ? integer : (object)element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
