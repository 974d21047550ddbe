/*
 * Base for CSV-backed data sources. DownloadFile keeps a copy of a remote file in a per-subclass
 * folder under the working directory and reads its bytes into memory. GetResults then parses those
 * bytes with the shared configuration, mapping each row through a function the subclass supplies.
 * Errors are reported through Msg instead of thrown, and a file that cannot be read leaves
 * fileData null, so GetResults returns an empty list. DownloadFile must run first, as it sets both
 * the bytes and the source name used in messages.
 */
using CsvHelper;
using CsvHelper.Configuration;
using StockAnalysis.Tools;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

namespace StockAnalysis.Core.DataSources
{
    public abstract class Csv<T>
    {
        private byte[] fileData;

        protected Csv()
        {
            // Headers are lower-cased before matching, so mappings must use lower-case column
            // names; rows whose fields are all empty are skipped.
            Config = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                DetectColumnCountChanges = true,
                IgnoreBlankLines = true,
                ShouldSkipRecord = args => Array.TrueForAll(args.Row.Parser.Record, string.IsNullOrEmpty),
                PrepareHeaderForMatch = args => args.Header.ToLowerInvariant(),
                TrimOptions = TrimOptions.Trim
            };
        }

        protected CsvConfiguration Config { get; private set; }
        protected string SourceName { get; private set; }

        protected List<T> GetResults(Func<IReaderRow, T> mapping, int minimum = 1)
        {
            var list = new List<T>();
            if (fileData == null) return list;

            using (MemoryStream ms = new MemoryStream(fileData))
            using (TextReader sr = new StreamReader(ms, Encoding.Default, true))
            using (var csv = new CsvReader(sr, Config))
            {
                // The first row is taken as the header; an empty file yields no records.
                if (csv.Read()) csv.ReadHeader();
                while (csv.Read())
                {
                    // A row the mapping rejects is reported and skipped, so one bad line does not
                    // stop the rest.
                    try
                    {
                        list.Add(mapping(csv));
                    }
                    catch (Exception ex)
                    {
                        new Msg(MsgType.Info, SourceName, ex.Message).Send();
                    }
                }
            }

            // With fewer rows than minimum the partial results are dropped; e.g. minimum 5 and 3
            // good rows gives an empty list and an alert.
            if (list.Count < minimum)
            {
                new Msg(MsgType.Alert, SourceName, "Při čtení dat nebyly nalezeny žádné záznamy").Send();
                list.Clear();
            }
            else new Msg(MsgType.Info, SourceName, "Bylo úspěšně načteno " + list.Count + " záznamů").Send();

            return list;
        }

        protected void DownloadFile(string address, string fileName, string sourceName)
        {
            SourceName = sourceName;
            var folderPath = GetFolderPath();
            var filePath = Path.Combine(folderPath, fileName);

            // An existing file is reused without downloading, so a cached copy is not refreshed
            // here.
            if (!File.Exists(filePath))
            {
                try
                {
                    Directory.CreateDirectory(folderPath);
                }
                catch
                {
                    new Msg(MsgType.Error, SourceName, "Nelze vytvořit složku pro uložení CSV souboru: " + folderPath).Send();
                    return;
                }

                using (var wc = new WebClientEx(300))
                {
                    try
                    {
                        wc.DownloadFile(address, filePath);
                    }
                    catch (WebException ex)
                    {
                        WebClientEx.CreateMessage(ex, SourceName).Send();
                    }
                }
            }

            // Reached even after a failed download, so a missing file is then reported by
            // SetFile's read error.
            SetFile(filePath);
        }

        protected string GetRootPath()
        {
            return Path.Combine(Environment.CurrentDirectory, "Csv");
        }

        protected string GetFolderPath()
        {
            // Each subclass gets its own folder named after its runtime type.
            return Path.Combine(GetRootPath(), GetType().Name);
        }

        private void SetFile(string filePath)
        {
            try
            {
                fileData = File.ReadAllBytes(filePath);
            }
            catch
            {
                new Msg(MsgType.Error, SourceName, "Chyba při pokusu o čtení CSV souboru: " + Path.GetFileName(filePath)).Send();
                fileData = null;
            }
        }
    }
}
