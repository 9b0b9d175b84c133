/*
 * Deserialize parses the whole text with System.Text.Json, then Read walks the parsed tree
 * recursively and copies each element into a new dictionary, list, string, number or bool. The
 * result holds no JsonElement, so it stays usable after the parsed document is disposed.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace Dordevel.Ads
{
    // Reads JSON text into plain objects, MiniJSON style: Dictionary<string, object>, List<object>,
    // string, long, double, bool or null; text that is not JSON gives null.
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;

            try
            {
                // Read has to finish inside this using block, because a JsonElement can't be read
                // once its JsonDocument is disposed.
                using (var document = JsonDocument.Parse(json))
                {
                    return Read(document.RootElement);
                }
            }
            catch (JsonException)
            {
                // Only JsonException is caught, so malformed text such as a missing closing brace
                // ends here as null.
                return null;
            }
        }

        private static object Read(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var property in element.EnumerateObject())
                    {
                        // Assignment through the indexer means a repeated key keeps its last
                        // value: {"a":1,"a":2} gives a = 2.
                        dict[property.Name] = Read(property.Value);
                    }
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in element.EnumerateArray())
                    {
                        list.Add(Read(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long number;
                    // A whole number in long range comes back as a long, and anything else as a
                    // double: 42 gives 42L and 3.5 gives 3.5.
                    return element.TryGetInt64(out number) ? (object)number : element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                // Null lands here and gives null.
                default:
                    return null;
            }
        }
    }
}
