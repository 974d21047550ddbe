/*
 * Exports an indicator's price data and values to a semicolon-separated CSV file chosen in a save
 * dialog. Export shows the dialog, and on confirmation CreateDataSet builds a DataSet holding a
 * name, description lines, headers and one row per data point. WriteCsv then writes that DataSet
 * and reports success or failure through Msg. Each row holds the date, five price and volume
 * columns, every value flagged for export, and the indicator's custom export strings for that
 * index.
 */
using Microsoft.Win32;
using StockAnalysis.Interfaces;
using StockAnalysis.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;

namespace StockAnalysis.Core
{
    public static class ExportControler
    {
        public static void Export(this Indicator ind)
        {
            SaveFileDialog saveFile = new SaveFileDialog()
            {
                Title = $"Export dat z {ind.Name}",
                FileName = ind.ShortName,
                DefaultExt = ".csv",
                Filter = "CSV |*.csv"
            };

            bool? result = saveFile.ShowDialog();
            // A cancelled dialog returns false or null, so only a true result writes the file.
            if (result == true && result.HasValue)
            {
                WriteCsv(CreateDataSet(ind), saveFile.FileName);
            }
        }

        /// <summary>
        /// Set holds one row per element of the indicator's Data, with columns in Headers order.
        /// </summary>
        private class DataSet
        {
            public IEnumerable<string> Headers { get; set; }
            public IEnumerable<string> Desc { get; set; }
            public IEnumerable<string>[] Set { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Always six decimals and no leading integer digit, so 0.5 becomes ".500000" and 0
        /// becomes ".000000".
        /// </summary>
        private const string DoubleFormat = "#.000000";

        private static void WriteCsv(DataSet ds, string filePath)
        {
            try
            {
                // Any existing file is overwritten, because the append flag is false.
                using (StreamWriter writer = new StreamWriter(filePath, false, Encoding.Default))
                {
                    // Layout: name, blank line, description lines, blank line, header line, data
                    // rows.
                    writer.WriteLine(ds.Name);
                    writer.WriteLine();
                    foreach (string row in ds.Desc)
                    {
                        writer.WriteLine(row);
                    }
                    writer.WriteLine();
                    writer.WriteLine(string.Join(";", ds.Headers));
                    foreach (IEnumerable<string> row in ds.Set)
                    {
                        writer.WriteLine(string.Join(";", row));
                    }
                }
                new Msg(MsgType.Info, "Export", $"Export dat z {ds.Name} proběl úspěšně").Send();
            }
            catch
            {
                new Msg(MsgType.Error, "Export", $"Nepodařilo se zapsat soubor {filePath}").Send();
            }
        }

        private static DataSet CreateDataSet(Indicator ind)
        {
            // Materialized once so that the headers and every row list the exported values in the
            // same order.
            IValues[] exportedValues = ind.Values.Where(v => v.Output.HasFlag(ValuesOut.Export)).ToArray();
            // Indexed by data position below, so CustomExportValues must yield at least
            // Data.Length sequences; the default yields one empty sequence per data point.
            IEnumerable<string>[] customValues = ind.CustomExportValues().ToArray();

            DataSet result = new DataSet
            {
                Desc = CreateDesc(ind.Parent.Market, ind.Parent.Tick),
                Set = new IEnumerable<string>[ind.Data.Length],
                Name = ind.Name
            };

            // Column groups follow the same order as each row: date, DataSource fields, exported
            // values, custom headers.
            result.Headers = new string[] { "Datum" }
                .Concat(DescAttr.FromFieldsNameOf<DataSource>())
                .Concat(exportedValues.Select(v => $"{v.Name} {v.Desc}"))
                .Concat(ind.CustomExportHeaders());

            for (int i = 0; i < ind.Data.Length; i++)
            {
                // Copies i because the Select lambda is deferred until WriteCsv enumerates the
                // row; capturing the shared loop variable would read i == Data.Length for every
                // row and index out of range.
                int index = i;
                result.Set[index] = new string[] {
                        ind.Data[index].Date.ToString("yyyy-MM-dd"),
                        ind.Data[index].Open.ToString(DoubleFormat),
                        ind.Data[index].High.ToString(DoubleFormat),
                        ind.Data[index].Low.ToString(DoubleFormat),
                        ind.Data[index].Close.ToString(DoubleFormat),
                        ind.Data[index].Volume.ToString(DoubleFormat) }
                    .Concat(exportedValues.Select(v => v[index].ToString(DoubleFormat)))
                    .Concat(customValues[index]);
            }
            return result;
        }

        /// <summary>
        /// A lazy iterator, so the market properties are read only when WriteCsv enumerates it.
        /// </summary>
        private static IEnumerable<string> CreateDesc(IMarket market, DataTick tick)
        {
            yield return $"Symbol: {market.Symbol}";
            yield return $"Burza: {market.Exchange}";
            yield return $"Druh: {DescAttr.FromFieldName<MarketType>(market.Type)}";
            yield return $"Název: {market.Name}";
            yield return $"Interval: {DescAttr.FromFieldName<DataTick>(tick)}";
        }
    }
}
