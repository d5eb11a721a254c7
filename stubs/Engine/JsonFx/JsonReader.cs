// Stand-in for JsonFx.Json.JsonReader (JsonFx is not here): reads JSON through Newtonsoft.Json.
using System;
using Newtonsoft.Json;

namespace JsonFx.Json
{
    public class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            return (T)Deserialize(value, typeof(T));
        }

        public static object Deserialize(string value, Type type)
        {
            try
            {
                return JsonConvert.DeserializeObject(value, type, JsonWriter.Settings);
            }
            catch (JsonException e)
            {
                throw new JsonDeserializationException(e.Message, e);
            }
        }
    }
}
