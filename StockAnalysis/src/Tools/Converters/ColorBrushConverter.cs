/*
 * Turns a WPF Color into a new SolidColorBrush for bindings, and back by reading the brush's
 * Color. Any other value type fails the cast.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace StockAnalysis.Tools.Converters
{
	public class ColorBrushConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return new SolidColorBrush((Color)value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ((SolidColorBrush)value).Color;
		}
	}
}
