/*
 * Describes a market symbol read from JSON. The displayed type text is turned into the MarketType
 * enum by a custom converter that only supports reading.
 */
namespace StockAnalysis.DataSources
{
    using System;

    using Helper;

    using Core;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using Interfaces;

    public class YahooMarket : IMarket
    {
        [JsonProperty("symbol")]
        public string Symbol { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("exchDisp")]
        public string Exchange { get; set; }

        [JsonProperty("typeDisp")]
        [JsonConverter(typeof(MarketTypeConverter))]
        public MarketType Type { get; set; }

    }

    internal class MarketTypeConverter : JsonConverter
    {

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(MarketType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string value = JToken.Load(reader).ToString();
            // Spaces become underscores and case is ignored, so text such as "ab c" matches a
            // member named ab_c. Text with no matching member makes Enum.Parse throw
            // ArgumentException.
            return Enum.Parse(objectType, value.Replace(" ", "_"), true);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writing is not supported, so serializing a YahooMarket through this converter
            // throws.
            throw new NotSupportedException();
        }

    }

}
