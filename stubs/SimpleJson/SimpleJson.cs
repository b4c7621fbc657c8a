// Stand-in for the SimpleJson single-file JSON library: SerializeObject writes an object (a
// dictionary of field names and values, lists, strings, numbers) as compact JSON, through the
// BCL's System.Text.Json.
using System.Text.Json;

namespace SimpleJson
{
    public static class SimpleJson
    {
        public static string SerializeObject(object json)
        {
            return JsonSerializer.Serialize(json);
        }
    }
}
