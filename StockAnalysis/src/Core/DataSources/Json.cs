using System;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using StockAnalysis.Tools;

namespace StockAnalysis.Core.DataSources
{
    /// <summary>
    /// Base for services that answer with JSON, optionally wrapped in a callback that is cut off
    /// before parsing.
    /// </summary>
    public abstract class Json
    {
        private const string GlobalPattern = @"^{0}(.*?){1}$";
        private readonly string formatedAddress;
        private readonly Regex jsonTrim;

        protected Json(string formatedAddress)
        {
            this.formatedAddress = formatedAddress;
        }

        protected Json(string addressPattern, string leftTrim, string rightTrim) : this(addressPattern)
        {
            // Trim strings are escaped, so characters such as parentheses match literally; the
            // lazy group keeps only the text between them, across line breaks too.
            jsonTrim = new Regex(string.Format(GlobalPattern, Regex.Escape(leftTrim), Regex.Escape(rightTrim)), RegexOptions.Singleline);
        }

        protected string SourceName { get; private set; }

        protected T GetResult<T>(string sourceName, params object[] addressParams)
        {
            // SourceName is set before downloading so a failure message can name the source.
            SourceName = sourceName;
            var json = DownloadData(addressParams);

            // An empty answer, including a failed download, yields default(T) instead of throwing.
            return !string.IsNullOrEmpty(json) ? JsonConvert.DeserializeObject<T>(json) : default(T);
        }

        protected T GetSubResult<T>(string sourceName, string path, params object[] addressParams)
        {
            SourceName = sourceName;
            var json = DownloadData(addressParams);

            // If the path is not in the answer, SelectToken gives null and the result is default(T).
            return !string.IsNullOrEmpty(json) ? (JObject.Parse(json).SelectToken(path) ?? JValue.CreateNull()).ToObject<T>() : default(T);
        }

        private string DownloadData(params object[] addressParams)
        {
            string json = string.Empty;
            using (WebClientEx webClient = new WebClientEx(300))
            {
                try
                {
                    // A WebException is reported as a message and leaves the result empty; other
                    // exceptions pass through. Each parameter is URL-encoded into the address.
                    json = webClient.DownloadString(string.Format(formatedAddress, Array.ConvertAll(addressParams, p => (object)Uri.EscapeDataString(p.ToString()))));
                }
                catch (System.Net.WebException e)
                {
                    WebClientEx.CreateMessage(e, SourceName).Send();
                }
            }

            // When the text does not match the wrapper, group 1 is empty, so the caller sees an
            // empty result.
            if(jsonTrim != null)
                return jsonTrim.Match(json).Groups[1].Value;

            return json;
        }
    }
}
