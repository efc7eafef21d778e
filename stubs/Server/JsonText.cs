// Stand-in for the game server's JSON handling (not the real server): request bodies become
// Dictionary<string, object> / List<object> / long / double / string / bool, as the client's MiniJSON has them.
using System.Collections.Generic;
using System.Text.Json;

namespace Server
{
    public static class JsonText
    {
        public static object Parse(string text)
        {
            using (var document = JsonDocument.Parse(text))
            {
                return Convert(document.RootElement);
            }
        }

        public static string Write(object value)
        {
            return JsonSerializer.Serialize(value);
        }

        private static object Convert(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var property in element.EnumerateObject())
                    {
                        dict[property.Name] = Convert(property.Value);
                    }
                    return dict;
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
                    long l;
                    return element.TryGetInt64(out l) ? (object)l : element.GetDouble();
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
