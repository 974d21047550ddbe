/*
 * Looks up symbols by search text; the answer is JSON wrapped in a callback call, which the base
 * strips before reading the ResultSet.Result token.
 */
using StockAnalysis.Core;
using System.Collections.Generic;
using System.Linq;

namespace StockAnalysis.DataSources
{
	public sealed class YahooLookup : Json
	{
		private const string query = "http://autoc.finance.yahoo.com/autoc?callback=YAHOO.Finance.SymbolSuggest.ssCallback&query={0}";
		private const string jsonPath = "ResultSet.Result";
		private const string sourceName = "[Hledat:{0}]";

		private static readonly string[] trim = new[]
		{ "YAHOO.Finance.SymbolSuggest.ssCallback(", ")" };

		public YahooLookup() : base(query, trim[0], trim[1])
		{
			SourceName = sourceName;
		}

		public IEnumerable<YahooMarket> GetResults(string search)
		{
			SourceName = string.Format(sourceName, search);
			// A missing token gives null, replaced by an empty sequence; the filter keeps only
			// EQUITY, ETF and INDEX entries.
			return (GetPathResult<IEnumerable<YahooMarket>>(jsonPath, search)
				?? Enumerable.Empty<YahooMarket>()).Where(r => !(r.Type != MarketType.EQUITY && r.Type != MarketType.ETF) || r.Type == MarketType.INDEX);
		}
	}
}
