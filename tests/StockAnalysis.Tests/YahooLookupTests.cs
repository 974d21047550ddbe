using System.Linq;
using System.Net;
using StockAnalysis.Core;
using StockAnalysis.Core.DataSources;
using Xunit;
using YahooFinance;

namespace StockAnalysis.Tests
{
	// Job 2: the symbol search against the Yahoo stand-in, reached through the proxy setting.
	public class YahooLookupTests
	{
		[Fact]
		public void GetResults_KeepsEquitiesIndicesAndEtfs()
		{
			var server = new Server();
			server.Start(0);
			IWebProxy proxy = WebRequest.DefaultWebProxy;
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + server.Port);
			try
			{
				// In symbols.csv, "i" starts no symbol and is in the names of MSFT, AAPL and IBM
				// (Equity), ^DJI and ^IXIC (Index), QQQ (ETF), VFINX (Fund) and VMMXX (Money Market).
				var results = new YahooLookup().GetResults("i");

				Assert.Equal(new[] { "MSFT", "AAPL", "IBM", "^DJI", "^IXIC", "QQQ" }, results.Select(r => r.Symbol));
				Assert.Equal(
					new[] { MarketType.Equity, MarketType.Equity, MarketType.Equity, MarketType.Index, MarketType.Index, MarketType.Etf },
					results.Select(r => r.Type).ToArray());
				Assert.Equal("Apple Inc.", results[1].Name);
				Assert.Equal("NASDAQ", results[1].Exchange);
			}
			finally
			{
				WebRequest.DefaultWebProxy = proxy;
				server.Stop();
			}
		}
	}
}
