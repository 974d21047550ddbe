using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace StockAnalysis.Tools.Converters
{
	/// <summary>
	/// Formats a collection into Pattern with each element as a numbered placeholder, e.g. "{0} -
	/// {1}".
	/// </summary>
	public class ArrayFormatConverter : IValueConverter
	{
		public string DefaultValue { get; set; }
		public string Pattern { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Null or an empty collection yields DefaultValue; any other value must be
			// IEnumerable or the cast throws.
			if (value == null || !((System.Collections.IEnumerable)value).Cast<object>().Any())
				return DefaultValue;

			return string.Format(culture, Pattern, ((System.Collections.IEnumerable)value).Cast<object>().ToArray());
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
