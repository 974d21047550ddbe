/*
 * WPF binding converter from a Color to a new SolidColorBrush and back; values of any other type
 * make the casts throw.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace StockAnalysis.ViewModels
{
	public class ColorToBrushConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return new SolidColorBrush((Color) value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ((SolidColorBrush) value).Color;
		}
	}
}
