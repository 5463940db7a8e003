// Stand-in for JsonFx.Json (JsonFx's JSON writer): JsonWriter.Serialize, the only member the
// project's files call, handed on to the runtime's System.Text.Json.
using System.Text.Json;

namespace JsonFx.Json
{
    public class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType());
        }
    }
}
