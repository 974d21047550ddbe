/*
 * Fetches text from an address built by filling the query arguments into a format string,
 * optionally cuts a fixed wrapper off both ends, and deserializes it with Json.NET, either whole
 * or from one token picked by path. Subclasses set SourceName before a call, and it is handed with
 * any WebException to WebClientEx.SendException. A failed download or an unmatched wrapper leaves
 * empty text, so the call returns default(T) without parsing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StockAnalysis.Core;
using StockAnalysis.Helper;
using System;
using System.Net;
using System.Text.RegularExpressions;

namespace StockAnalysis.DataSources
{
	public abstract class Json
	{
		/// <summary>
		/// Example: wrapper cb( and ) gives ^cb\((.*?)\)$, so the text cb({"a":1}) yields {"a":1}.
		/// </summary>
		private const string trimRegexPattern = "^{0}(.*?){1}$";
		private string _queryAddress;
		private Regex _trimRegex;

		protected string SourceName { get; set; }

		protected Json(string queryAddress)
		{
			_queryAddress = queryAddress;
		}

		protected Json(string queryAddress, string lTrim, string rTrim) : this(queryAddress)
		{
			// The wrapper text is escaped so it is matched literally. The lazy group captures
			// everything between the two anchored ends, across line breaks too.
			_trimRegex = new Regex(string.Format(trimRegexPattern, Regex.Escape(lTrim), Regex.Escape(rTrim)), RegexOptions.Singleline);
		}

		protected T GetResult<T>(params object[] query)
		{
			return Parse(j => JsonConvert.DeserializeObject<T>(j), query);
		}

		protected T GetPathResult<T>(string path, params object[] query)
		{
			// A path missing from the answer gives default(T).
			return Parse(j => (JObject.Parse(j).SelectToken(path) ?? JValue.CreateNull()).ToObject<T>(), query);
		}

		private T Parse<T>(Func<string, T> parse, params object[] query)
		{
			// SourceName is read at call time, so a subclass must set it before calling GetResult
			// or GetPathResult.
			var j = GetJson(_queryAddress, SourceName, _trimRegex, query);
			return string.IsNullOrEmpty(j) ? default(T) : parse(j);
		}

		private static string GetJson(string queryRequest, string msgSource, Regex regexTrim, params object[] query)
		{
			var jsonRes = string.Empty;

			using (var web = new WebClientEx(Def.TimeOut))
			{
				try
				{
					jsonRes = web.DownloadString(string.Format(queryRequest, query));
				}
				catch (WebException ex)
				{
					WebClientEx.SendException(ex, msgSource);
				}
			}

			// Without a trim regex the text is used as downloaded; if the regex does not match,
			// group 1 is empty and the caller gets default(T).
			return regexTrim == null
				? jsonRes
				: regexTrim.Match(jsonRes).Groups[1].Value;
		}
	}
}
