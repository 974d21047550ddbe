namespace StockAnalysis.DataSources
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;

    using Helper;
    using Core;
    using CsvHelper;
    using CsvHelper.Configuration;

    /// <summary>
    /// Represents basic class for reading CSV files
    /// </summary>
    public abstract class Csv<T> where T : class
    {
        /// <summary>
        /// Relative to the current working directory, so the cache location moves if that changes.
        /// </summary>
        private const string rootDirectory = "CSV";

        private byte[] _fileData;

        /// <summary>
        /// Reading exceptions are reported as alerts and the bad row is skipped instead of stopping
        /// the whole read.
        /// </summary>
        protected CsvConfiguration Config = new CsvConfiguration
        {
            DetectColumnCountChanges = true,
            WillThrowOnMissingField = true,
            ThrowOnBadData = true,
            IgnoreReadingExceptions = true,
            IgnoreBlankLines = true,
            SkipEmptyRecords = true,
            CultureInfo = CultureInfo.InvariantCulture,
            IgnoreHeaderWhiteSpace = false,
            IsHeaderCaseSensitive = false,
            TrimHeaders = true,
            TrimFields = true,
            ReadingExceptionCallback = (e, r) => new Msg(MsgType.ALERT, e.Message).Send()
        };

        /// <summary>
        /// Gets results of CSV reading
        /// </summary>
        /// <returns>Records</returns>
        protected List<T> GetResults()
        {
            // Null means the last load failed; the caller gets an empty list with no further
            // message.
            if (_fileData == null)
            {
                return new List<T>();
            }

            List<T> results;

            using (var stream = new MemoryStream(_fileData))
            using (var sr = new StreamReader(stream, Encoding.Default, true))
            using (var csv = new CsvReader(sr, Config))
            {
                results = csv.GetRecords<T>().ToList();
            }

            // A file with fewer than two records is treated as empty and rejected as a whole.
            if (results.Count < 2)
            {
                new Msg(MsgType.ERROR, SourceName + " Při čtení dat nebyly nalezeny žádné záznamy").Send();
                return new List<T>();
            }
            new Msg(MsgType.INFO, SourceName + " " + "Bylo úspěšně načteno " + results.Count + " záznamů").Send();
            return results;
        }

        protected string SourceName { get; set; }

        /// <summary>
        /// Loads local CSV file
        /// </summary>
        /// <param name="filePath"></param>
        protected void SetFile(string filePath)
        {
            // Any read failure clears the previous data so a stale file is never parsed.
            try
            {
                _fileData = File.ReadAllBytes(filePath);
            }
            catch
            {
                _fileData = null;
                new Msg(MsgType.ERROR, SourceName + " " + "Chyba při pokusu o čtení CSV souboru: " + Path.GetFileName(filePath)).Send();
            }
        }

        /// <summary>
        /// Loads CSV file from specified address or locally if the file already exists
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="address"></param>
        protected void SetFile(string address, string fileName)
        {
            // Each subclass gets its own cache folder named after its type, for example
            // CSV/SomeSource.
            string folderPath = GetFolderPath();
            string filePath = Path.Combine(folderPath, fileName);

            // If file doesn't exist, download it from website and save it
            if (!File.Exists(filePath))
            {
                try
                {
                    // A failure here is reported but not fatal; the download then fails and is
                    // reported too.
                    Directory.CreateDirectory(folderPath);
                }
                catch
                {
                    new Msg(MsgType.ERROR, SourceName + " " + "Nelze vytvořit složku pro uložení CSV souboru: " + folderPath).Send();
                }

                using (WebClientEx web = new WebClientEx(Def.TimeOut))
                {
                    try
                    {
                        // Only WebException is caught; other exceptions propagate to the caller.
                        web.DownloadFile(address, filePath);
                    }
                    catch (WebException e)
                    {
                        WebClientEx.SendException(e, SourceName);
                    }
                }
            }

            // Read even after a failed download, so a missing file produces the read error
            // message.
            SetFile(filePath);
        }

        /// <summary>
        /// Gets root directory for app data 
        /// </summary>
        /// <returns></returns>
        protected string GetRootPath()
        {
            return Path.Combine(Environment.CurrentDirectory, rootDirectory);
        }

        /// <summary>
        /// Gets path of directory for target class
        /// </summary>
        /// <returns></returns>
        protected string GetFolderPath()
        {
            return Path.Combine(GetRootPath(), GetType().Name);
        }

    }

    /// <summary>
    /// Represents CSV reader with specified mapping
    /// </summary>
    /// <typeparam name="T">Data class</typeparam>
    /// <typeparam name="TMap">Data class map</typeparam>
    public abstract class Csv<T, TMap> : Csv<T> where T : class
        where TMap : CsvClassMap<T>
    {

        protected Csv()
        {
            Config.RegisterClassMap<TMap>();
        }

    }

}
