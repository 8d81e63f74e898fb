// Stand-in for JsonFx's JsonWriter: hands the value on to System.Text.Json.
namespace JsonFx.Json
{
    public class JsonWriter
    {
        public static string Serialize(object value) => System.Text.Json.JsonSerializer.Serialize(value);
    }
}
