/*
 * Shows an enum value as the text DescAttr returns for its field, and shows null as "---". Text is
 * converted back by asking DescAttr for the matching field of T.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace StockAnalysis.Tools.Converters
{
	public class EnumDescConverter<T> : IValueConverter
	{
		private const string DefaultText = "---";

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return DefaultText;

			return DescAttr.FromFieldName((T)value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return DescAttr.FindField<T>(value.ToString());
		}
	}
}
