/*
 * Extension helpers linking the data model to OxyPlot and WPF: they pick plot colors, turn an
 * IData item into a date-based point through a Y selector, read a color from the application
 * resources, and replace the mouse bindings of a plot view.
 */
using OxyPlot;
using OxyPlot.Axes;
using StockAnalysis.Core;
using StockAnalysis.Helper;
using StockAnalysis.Interfaces;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using WpfColor = System.Windows.Media.Color;
using WpfConverterEx = OxyPlot.Wpf.ConverterExtensions;

namespace StockAnalysis.Plot
{
	public static class StockPlotEx
	{
		public static readonly KnownColor[] PlotColors = Def.KnownColors
		    .Where(c => c.GetValue() < 500).ToArray();

		public static void SetRandomColor(this IPlot plot)
		{
			plot.Color = Tools.KnownColor.GetRandom();
		}

		public static DataPoint ToPoint<T>(this T data, Func<T, double> mapY) where T : IData
		{
			// X is the date converted by DateTimeAxis; Y is whatever mapY returns for the item.
			return DateTimeAxis.CreateDataPoint(data.Date, mapY(data));
		}

		public static OxyColor GetResourceColor(string resourceName)
		{
			// The resource must exist and be a Color; otherwise the as-cast gives null and .Value
			// throws.
			return WpfConverterEx.ToOxyColor((Application.Current.Resources[resourceName] as WpfColor?).Value);
		}

		public static void SetDefaultCommands(this IPlotView view)
		{
			var controller = view.ActualController;
			// UnbindAll drops the default bindings, so only these four remain: left press tracks
			// points, right press pans, Ctrl with right press zooms a rectangle, and the wheel
			// zooms.
			controller.UnbindAll();
			controller.BindMouseDown(OxyMouseButton.Left, PlotCommands.PointsOnlyTrack);
			controller.BindMouseDown(OxyMouseButton.Right, PlotCommands.PanAt);
			controller.BindMouseDown(OxyMouseButton.Right, OxyModifierKeys.Control, PlotCommands.ZoomRectangle);
			controller.BindMouseWheel(OxyModifierKeys.None, PlotCommands.ZoomWheel);
		}
	}
}
