// Working replacement of MiniJSON's Json, written for this project: hands on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using Newtonsoft.Json;

namespace MiniJSON
{
    /// <summary>
    /// JSON text to and from plain trees: an object is a Dictionary&lt;string, object&gt;, an array a
    /// List&lt;object&gt;, a whole number an int (a long when it does not fit in an int, a double past
    /// that), any other number a double, and strings, true/false and null as they are. Date-like
    /// strings stay strings.
    /// </summary>
    public static class Json
    {
        private static readonly JsonSerializerSettings WriteSettings = new JsonSerializerSettings
        {
            // Dates are written without a zone, so DateTime.Parse gives back the same clock time.
            DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
        };

        /// <summary>The tree for the JSON text, or null for null, empty or malformed text.</summary>
        public static object Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    if (!reader.Read())
                    {
                        return null;
                    }
                    return ReadValue(reader);
                }
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj, WriteSettings);
        }

        private static object ReadValue(JsonReader reader)
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    Dictionary<string, object> obj = new Dictionary<string, object>();
                    while (reader.Read() && reader.TokenType != JsonToken.EndObject)
                    {
                        string key = (string)reader.Value;
                        reader.Read();
                        obj[key] = ReadValue(reader);
                    }
                    return obj;
                case JsonToken.StartArray:
                    List<object> list = new List<object>();
                    while (reader.Read() && reader.TokenType != JsonToken.EndArray)
                    {
                        list.Add(ReadValue(reader));
                    }
                    return list;
                case JsonToken.Integer:
                    if (reader.Value is BigInteger)
                    {
                        return (double)(BigInteger)reader.Value;
                    }
                    long whole = Convert.ToInt64(reader.Value);
                    if (whole >= int.MinValue && whole <= int.MaxValue)
                    {
                        return (int)whole;
                    }
                    return whole;
                case JsonToken.Float:
                    return Convert.ToDouble(reader.Value);
                case JsonToken.Null:
                case JsonToken.Undefined:
                    return null;
                default:
                    return reader.Value;
            }
        }
    }
}
