/*
 * Loads price rows for one symbol as CSV: the same eight arguments fill both a download URL and a
 * file name, which go to the inherited SetFile before the inherited GetResults is called.
 * SourceName is set to include the symbol first.
 */
using System;
using System.Collections.Generic;
using CsvHelper;
using CsvHelper.TypeConversion;
using StockAnalysis.Core;
using StockAnalysis.Helper;

namespace StockAnalysis.DataSources
{
	public class YahooData : Csv<Data, YahooDataMap>
	{
		private const string request = "http://ichart.finance.yahoo.com/table.csv?s={0}&g={1}&c={2}&a={3}&b={4}&f={5}&d={6}&e={7}&ignore=.csv";
		private const string csvName = "{0}_{1}_{2}_{3}_{4}_{5}_{6}_{7}.csv";
		private const string sourceName = "[Data:{0}]";

		public YahooData()
		{
			SourceName = sourceName;
		}

		public List<Data> GetResults(string symbol, DataTick tick)
		{
			// Without dates the range runs from DateTime.MinValue, sent as year 1, month 0, day 1,
			// to the current UTC time.
			return GetResults(symbol, tick, DateTime.MinValue, DateTime.UtcNow);
		}

		public List<Data> GetResults(string symbol, DataTick tick, DateTime fromDate, DateTime toDate)
		{
			SourceName = string.Format(sourceName, symbol);
			SetFile(Query(request, symbol, tick, fromDate, toDate), Query(csvName, symbol, tick, fromDate, toDate));
			return GetResults();
		}

		private static string Query(string format, string symbol, DataTick tick, DateTime from, DateTime to)
		{
			// Months are sent zero-based: 15 March 2020 becomes year 2020, month 2, day 15.
			return string.Format(format, symbol, TickSymbol(tick), from.Year, from.Month - 1, from.Day, to.Year, to.Month - 1, to.Day);
		}

		private static char TickSymbol(DataTick tick)
		{
			// The tick code is the lower-cased first letter of the enum member's name.
			return char.ToLower(Enum.GetName(typeof(DataTick), tick)[0]);
		}
	}
}
