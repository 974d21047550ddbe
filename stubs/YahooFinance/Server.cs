// Stand-in for the Yahoo Finance service (its endpoints are gone), written from the program's
// calls: a small HTTP server that receives requests as a proxy does (absolute URI) and answers the
// symbol lookup (autoc.finance.yahoo.com/autoc, JSONP) and the price history
// (ichart.finance.yahoo.com/table.csv, CSV) from symbols.csv and a computed price series.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace YahooFinance
{
    public class Server
    {
        public const int DefaultPort = 8765;

        private static readonly DateTime FirstDate = new DateTime(2000, 1, 3);
        // Adjusted close = close * 0.99 for every quarter between the bar and this date.
        private static readonly DateTime AdjustDate = new DateTime(2030, 1, 1);
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        private readonly List<string[]> symbols;
        private TcpListener listener;

        public Server()
        {
            // symbol, name, exchange, kind; the first line is the header.
            symbols = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols.csv"))
                .Skip(1).Where(l => l.Trim().Length > 0).Select(l => l.Split(',')).ToList();
        }

        /// <summary>
        /// The port listened on; Start(0) picks a free one.
        /// </summary>
        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Handle(client));
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void Handle(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                client.ReceiveTimeout = 10000;
                var reader = new StreamReader(stream, Encoding.ASCII);
                string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
                // Headers are read to the blank line and not used.
                string line;
                while (!string.IsNullOrEmpty(line = reader.ReadLine())) { }

                string type = "text/plain", body = null;
                Uri uri;
                if (request.Length == 3 && request[0] == "GET" && Uri.TryCreate(request[1], UriKind.Absolute, out uri))
                {
                    Dictionary<string, string> query = ParseQuery(uri.Query);
                    string target = uri.Host.ToLowerInvariant() + uri.AbsolutePath;
                    if (target == "autoc.finance.yahoo.com/autoc")
                    {
                        type = "application/javascript";
                        body = Lookup(query);
                    }
                    else if (target == "ichart.finance.yahoo.com/table.csv")
                    {
                        type = "text/csv";
                        body = Prices(query);
                    }
                }

                byte[] content = Encoding.UTF8.GetBytes(body ?? "Not Found");
                string head = string.Format("HTTP/1.0 {0}\r\nContent-Type: {1}; charset=utf-8\r\nContent-Length: {2}\r\nConnection: close\r\n\r\n",
                    body != null ? "200 OK" : "404 Not Found", body != null ? type : "text/plain", content.Length);
                byte[] headBytes = Encoding.ASCII.GetBytes(head);
                stream.Write(headBytes, 0, headBytes.Length);
                stream.Write(content, 0, content.Length);
            }
        }

        private static Dictionary<string, string> ParseQuery(string query)
        {
            var result = new Dictionary<string, string>();
            foreach (string pair in query.TrimStart('?').Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                    result[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
            }
            return result;
        }

        private static string Get(Dictionary<string, string> query, string key)
        {
            string value;
            return query.TryGetValue(key, out value) ? value : string.Empty;
        }

        /// <summary>
        /// Symbols that start with the query or whose name contains it, ignoring case.
        /// </summary>
        private string Lookup(Dictionary<string, string> query)
        {
            string q = Get(query, "query");
            IEnumerable<string> results = symbols
                .Where(s => s[0].StartsWith(q, StringComparison.OrdinalIgnoreCase) || s[1].IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0)
                .Select(s => string.Format("{{\"symbol\":{0},\"name\":{1},\"exchDisp\":{2},\"typeDisp\":{3}}}", Quote(s[0]), Quote(s[1]), Quote(s[2]), Quote(s[3])));
            string json = "{\"ResultSet\":{\"Query\":" + Quote(q) + ",\"Result\":[" + string.Join(",", results) + "]}}";
            string callback = Get(query, "callback");
            return callback.Length > 0 ? callback + "(" + json + ")" : json;
        }

        private static string Quote(string text)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in text)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.AppendFormat("\\u{0:x4}", (int)c);
                else sb.Append(c);
            }
            return sb.Append('"').ToString();
        }

        /// <summary>
        /// Bars of a known symbol between the requested dates (months zero-based), daily, weekly or
        /// monthly, newest first; null (404) for an unknown symbol, a bad request or no bars.
        /// </summary>
        private string Prices(Dictionary<string, string> query)
        {
            string symbol = Get(query, "s");
            string tick = Get(query, "g");
            if (!symbols.Any(s => s[0].Equals(symbol, StringComparison.OrdinalIgnoreCase)) || tick.Length != 1 || !"dwm".Contains(tick))
                return null;

            DateTime from, to;
            try
            {
                from = new DateTime(int.Parse(Get(query, "c")), int.Parse(Get(query, "a")) + 1, int.Parse(Get(query, "b")));
                to = new DateTime(int.Parse(Get(query, "f")), int.Parse(Get(query, "d")) + 1, int.Parse(Get(query, "e")));
            }
            catch (Exception)
            {
                return null;
            }

            List<Bar> days = Series(symbol.ToUpperInvariant(), to).Where(b => b.Date >= from).ToList();
            if (!days.Any())
                return null;
            IEnumerable<Bar> bars = days;
            if (tick == "w")
                bars = days.GroupBy(b => b.Date.AddDays(-(((int)b.Date.DayOfWeek + 6) % 7))).Select(Merge);
            else if (tick == "m")
                bars = days.GroupBy(b => new DateTime(b.Date.Year, b.Date.Month, 1)).Select(Merge);

            var csv = new StringBuilder("Date,Open,High,Low,Close,Volume,Adj Close\n");
            foreach (Bar b in bars.Reverse())
                csv.AppendFormat(Inv, "{0:yyyy-MM-dd},{1:0.00},{2:0.00},{3:0.00},{4:0.00},{5},{6:0.00}\n", b.Date, b.Open, b.High, b.Low, b.Close, b.Volume, b.AdjClose);
            return csv.ToString();
        }

        /// <summary>
        /// One bar of a week or month: the first bar's date and open, highest high, lowest low, the
        /// last bar's close and adjusted close, summed volume.
        /// </summary>
        private static Bar Merge(IEnumerable<Bar> group)
        {
            List<Bar> list = group.ToList();
            Bar last = list[list.Count - 1];
            return new Bar
            {
                Date = list[0].Date, Open = list[0].Open, High = list.Max(b => b.High), Low = list.Min(b => b.Low),
                Close = last.Close, Volume = list.Sum(b => b.Volume), AdjClose = last.AdjClose
            };
        }

        /// <summary>
        /// Daily bars (weekdays) from FirstDate to the given date, no later than today: a random
        /// walk drawn back towards the symbol's starting price, the same for a symbol on every run.
        /// </summary>
        private static IEnumerable<Bar> Series(string symbol, DateTime to)
        {
            // FNV-1a hash of the symbol seeds the generator (string.GetHashCode differs by runtime).
            uint state = 2166136261;
            foreach (char c in symbol)
                state = (state ^ c) * 16777619;
            Func<double> next = () =>
            {
                state ^= state << 13; state ^= state >> 17; state ^= state << 5;
                return state / 4294967296.0;
            };

            double start = 10 + 190 * next(), close = start;
            DateTime last = to < DateTime.UtcNow.Date ? to : DateTime.UtcNow.Date;
            for (DateTime date = FirstDate; date <= last; date = date.AddDays(1))
            {
                if (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday)
                    continue;
                double open = Math.Round(close * (1 + (next() - 0.5) * 0.01), 2);
                close = Math.Round(close * (1 + (next() - 0.5) * 0.04 + 0.01 * Math.Log(start / close)), 2);
                yield return new Bar
                {
                    Date = date, Open = open, Close = close,
                    High = Math.Round(Math.Max(open, close) * (1 + next() * 0.01), 2),
                    Low = Math.Round(Math.Min(open, close) * (1 - next() * 0.01), 2),
                    Volume = 100000 + (long)(next() * 900000),
                    AdjClose = Math.Round(close * Math.Pow(0.99, (AdjustDate - date).Days / 91), 2)
                };
            }
        }

        private class Bar
        {
            public DateTime Date;
            public double Open, High, Low, Close, AdjClose;
            public long Volume;
        }
    }
}
