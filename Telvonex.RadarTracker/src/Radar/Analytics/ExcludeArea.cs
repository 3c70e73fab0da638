/*
 * Models an exclude-area entry as a type string plus a jagged array of doubles. It also supplies a
 * Json.NET converter that turns a JSON array of typed entries into Filter objects. ReadJson keeps
 * only entries whose type matches, and WriteJson hands the value to the default serializer.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Radar.Analytics
{
    public class ExcludeArea
    {

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("data")]
        public double[][] Data { get; set; }

    }

    public class FilterDataConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ExcludeArea);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var filterList = new List<Filter>();

            var token = JToken.Load(reader);
            // Any token that is not an array gives an empty array, not null.
            if (token.Type == JTokenType.Array)
            {
                foreach (var item in token)
                {
                    // Each item is parsed twice: first as TypeValue just to read its type, then as
                    // ExcludeArea for its data.
                    var typeValue = JsonConvert.DeserializeObject<TypeValue>(item.ToString());
                    // The match is a case-insensitive substring test, so "ExcludeArea" and
                    // "excludeAreaV2" both pass.
                    if (typeValue.Type.ToLower().Contains("excludearea"))
                    {
                        Filter filter = new Filter();
                        // The stored type is always the lowercase name, whatever casing the input
                        // used.
                        filter.Type = "excludearea";
                        ExcludeArea excludeArea = JsonConvert.DeserializeObject<ExcludeArea>(item.ToString());
                        // The numeric rows are stored back as a JToken rather than as double
                        // arrays.
                        filter.Data = JToken.FromObject(excludeArea.Data);
                        filterList.Add(filter);
                    }
                }

            }

            return filterList.ToArray();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {

            serializer.Serialize(writer, value);
        }
    }
}
