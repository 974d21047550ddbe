/*
 * Builds a chart CSV address and a matching file name from the same symbol, tick and date range,
 * has the base class download the file under the symbol's name, then maps each row to a Data
 * object from a date and six numbers.
 */
using System;
using System.Collections.Generic;

namespace StockAnalysis.Core.DataSources
{
    public class YahooData : Csv<Data>
    {
        private const string Address = @"http://ichart.finance.yahoo.com/table.csv?s={0}&g={1}&c={2}&a={3}&b={4}&f={5}&d={6}&e={7}&ignore=.csv";
        private const string File = @"{0}_{1}_{2}_{3}_{4}_{5}_{6}_{7}.csv";

        public List<Data> GetResults(string symbol, DataTick tick)
        {
            // With no dates given, the range runs from DateTime.MinValue, which Format writes as
            // year 1, month 0, day 1, up to the current UTC time.
            return GetResults(symbol, tick, DateTime.MinValue, DateTime.UtcNow);
        }

        public List<Data> GetResults(string symbol, DataTick tick, DateTime fromDate, DateTime toDate)
        {
            DownloadFile(Format(Address, symbol, tick, fromDate, toDate), Format(File, symbol, tick, fromDate, toDate), symbol);

            return GetResults(Mapping, 2);
        }

        private static string Format(string format, string symbol, DataTick tick, DateTime from, DateTime to)
        {
            // The address and the file name are filled in by the same code, so each file name
            // records every query value. Months are written counting from zero: a fromDate on day
            // 5 of March gives a=2 and b=5.
            return string.Format(format, symbol, TickSymbol(tick), from.Year, from.Month - 1, from.Day, to.Year, to.Month - 1, to.Day);
        }

        private static char TickSymbol(DataTick tick)
        {
            // The tick is sent as the lower-case first letter of its enum name, so a value whose
            // name begins with W becomes 'w'.
            return tick.ToString().ToLower()[0];
        }

        private static Data Mapping(CsvHelper.IReaderRow row)
        {
            return new Data(
                row.GetField<DateTime>(0),
                row.GetField<double>(1),
                row.GetField<double>(2),
                row.GetField<double>(3),
                row.GetField<double>(4),
                row.GetField<double>(5),
                row.GetField<double>(6));
        }
    }
}
