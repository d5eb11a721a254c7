// Stand-in for JsonFx.Json.JsonDeserializationException: what JsonReader throws on JSON it can't read.
using System;

namespace JsonFx.Json
{
    public class JsonDeserializationException : Exception
    {
        public JsonDeserializationException(string message, Exception inner) : base(message, inner) { }
    }
}
