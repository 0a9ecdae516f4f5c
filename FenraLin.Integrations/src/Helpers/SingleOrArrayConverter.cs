/*
 * Lets a JSON value that may be either a single element or an array bind to List<T>. Reading wraps
 * a lone value in a one-item list. Writing emits a one-item list as its bare element, so a single
 * value keeps its single form on the way back out.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace FenraLin.Helpers
{
    public class SingleOrArrayConverter<T> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(List<T>);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            if (token.Type == JTokenType.Array)
            {
                return  token.ToObject<List<T>>();
            }
            return new List<T>() { token.ToObject<T>() };
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            List<T> list = (List<T>)value;
            // Only a count of exactly one is unwrapped; empty lists and lists of two or more are
            // serialized as arrays.
            if (list.Count == 1)
            {
                value = list[0];
            }
            serializer.Serialize(writer, value);
        }

        public override bool CanWrite => true;
    }
}
