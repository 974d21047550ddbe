/*
 * Looks up market symbols matching a search text. The base Json class downloads the answer,
 * removes the callback wrapper around it and reads the array at ResultSet.Result into YahooMarket
 * objects, whose type text is turned into a MarketType by the converter. Only equities, indices
 * and ETFs are kept, and an alert message is sent when none remain.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using StockAnalysis.Interfaces;
using StockAnalysis.Tools;

namespace StockAnalysis.Core.DataSources
{
    public class YahooLookup : Json
    {
        private const string AddressPattern = @"http://autoc.finance.yahoo.com/autoc?callback=YAHOO.Finance.SymbolSuggest.ssCallback&query={0}";
        private const string JsonTrimLeft = @"YAHOO.Finance.SymbolSuggest.ssCallback(";
        private const string JsonTrimRight = @")";
        private const string JsonPath = @"ResultSet.Result";

        public YahooLookup() : base(AddressPattern, JsonTrimLeft, JsonTrimRight) { }

        public List<IMarket> GetResults(string search)
        {
            // The search text is both the source name used in error messages and the query
            // parameter. A failed or empty download gives null, which becomes an empty sequence so
            // the filter still runs.
            var results = GetSubResult<IEnumerable<YahooMarket>>(search, JsonPath, search) ?? Enumerable.Empty<YahooMarket>();
            List<IMarket> markets = TypeFilter(results).ToList();

            // The alert covers both no answer and answers removed by the filter; an empty list is
            // still returned.
            if (!markets.Any())
                new Msg(MsgType.Alert, search, "Pro hledaný výraz nebyly nalezeny žádné shody").Send();

            return markets;
        }

        private static IEnumerable<IMarket> TypeFilter(IEnumerable<YahooMarket> results)
        {
            return results.Where(r => r.Type == MarketType.Equity || r.Type == MarketType.Index || r.Type == MarketType.Etf);
        }

        /// <summary>
        /// Maps the lookup's JSON field names onto the IMarket properties.
        /// </summary>
        protected class YahooMarket : IMarket
        {
            [JsonProperty("exchDisp")]
            public string Exchange { get; set; }
            [JsonProperty("name")]
            public string Name { get; set; }
            [JsonProperty("symbol")]
            public string Symbol { get; set; }
            [JsonProperty("typeDisp")] 
            [JsonConverter(typeof(MarketTypeJsonConverter))]
            public MarketType Type { get; set; }
        }

        protected class MarketTypeJsonConverter : JsonConverter
        {
            /// <summary>
            /// Only MarketType properties are handled by this converter.
            /// </summary>
            public override bool CanConvert(System.Type objectType)
            {
                return objectType == typeof (MarketType);
            }

            /// <summary>
            /// Spaces are removed and case is ignored, so a value such as "Equity" or "ETF" maps to
            /// the enum; an unknown value makes Enum.Parse throw.
            /// </summary>
            public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
            {
                return System.Enum.Parse(objectType, reader.Value.ToString().Replace(" ", string.Empty), true);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new System.NotImplementedException();
            }
        }
    }
}
