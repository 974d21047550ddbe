/*
 * Runs the symbol lookup against local servers by pointing WebRequest.DefaultWebProxy at them, so
 * the lookup's requests go to the test server and not out to the network. The first test uses the
 * Server from the YahooFinance namespace and checks which result types are kept. The second
 * answers two requests over a raw TcpListener, one with a callback reply spread over several lines
 * and one carrying only an error. Each test puts the earlier proxy back in finally, since the
 * setting is process-wide.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using StockAnalysis.Core;
using StockAnalysis.Core.DataSources;
using StockAnalysis.Tools;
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
			// Saved so the finally block can restore the process-wide proxy; leaving ours in place
			// would send later requests to a stopped server.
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

		[Fact]
		public void GetResults_ReadsAReplyOverSeveralLines_AndOneWithoutResults()
		{
			var replies = new[]
			{
				"YAHOO.Finance.SymbolSuggest.ssCallback({\n  \"ResultSet\": {\n    \"Result\": [\n      {\"symbol\": \"IBM\", \"typeDisp\": \"Equity\"}\n    ]\n  }\n})",
				"YAHOO.Finance.SymbolSuggest.ssCallback({\"error\": \"no such query\"})"
			};
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			// Answers each request with the next reply, whatever was asked.
			Task.Run(() =>
			{
				foreach (string reply in replies)
				{
					using (TcpClient client = listener.AcceptTcpClient())
					using (NetworkStream stream = client.GetStream())
					{
						var reader = new StreamReader(stream);
						// Reads and drops the request head up to its blank line, so the reply is
						// written only after the whole request has arrived.
						while (!string.IsNullOrEmpty(reader.ReadLine())) { }
						byte[] body = Encoding.UTF8.GetBytes(reply);
						byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
						stream.Write(head, 0, head.Length);
						stream.Write(body, 0, body.Length);
					}
				}
			});
			IWebProxy proxy = WebRequest.DefaultWebProxy;
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
			Msg.Listener = Msg.Listener ?? (message => { });
			try
			{
				Assert.Equal(new[] { "IBM" }, new YahooLookup().GetResults("ibm").Select(r => r.Symbol));
				// The second request gets the reply with only an error, so this lookup yields no
				// results.
				Assert.Empty(new YahooLookup().GetResults("ibm"));
			}
			finally
			{
				WebRequest.DefaultWebProxy = proxy;
				listener.Stop();
			}
		}
	}
}
