/*
 * Draws a cumulative profit curve for a backtest. The constructor builds a fixed date axis at the
 * bottom and a value axis on the right, neither of which can pan or zoom, styled from PlotDef. Set
 * replaces any existing series with one line whose points add up each signal's ProfitPc as a
 * percentage, in the order of stats.Signals. Clear removes the line and redraws.
 */
using StockAnalysis.Core;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using StockAnalysis.Tools;

namespace StockAnalysis.Plot
{
	public class ProfitPlot : PlotModel
	{
		private readonly DateTimeAxis dateAxis;
		private readonly LinearAxis mainAxis;
		private KnownColor color;

		public ProfitPlot()
		{
			dateAxis = new DateTimeAxis
			{
				Position = AxisPosition.Bottom,
				MajorGridlineStyle = LineStyle.Dash,
				MinorGridlineStyle = LineStyle.None,
				MajorGridlineColor = PlotDef.BorderColor,
				TickStyle = TickStyle.Outside,
				TicklineColor = PlotDef.BgColor,
				TextColor = PlotDef.FontColor,
				MajorTickSize = 5,
				MinorTickSize = 0,
				MinorIntervalType = DateTimeIntervalType.Days,
				IntervalType = DateTimeIntervalType.Auto,
				IntervalLength = 55,
				TimeZone = System.TimeZoneInfo.Local,
				StartPosition = 0.005,
				EndPosition = 0.995,
				IsPanEnabled = false,
				IsZoomEnabled = false,
			};

			mainAxis = new LinearAxis
			{
				Position = AxisPosition.Right,
				MajorGridlineStyle = LineStyle.Dash,
				MinorGridlineStyle = LineStyle.None,
				MajorGridlineColor = PlotDef.BorderColor,
				TickStyle = TickStyle.Outside,
				TicklineColor = PlotDef.BgColor,
				TextColor = PlotDef.FontColor,
				IntervalLength = 50,
				MajorTickSize = 5,
				MinorTickSize = 0,
				StartPosition = 0.05,
				EndPosition = 0.95,
				IsPanEnabled = false,
				IsZoomEnabled = false,
			};

			// OxyThickness takes left, top, right and bottom. The NaN right and bottom margins are
			// left to OxyPlot's automatic sizing, while left and top stay zero.
			PlotMargins = new OxyThickness(0, 0, double.NaN, double.NaN);
			Padding = new OxyThickness(0, 0, 0, 0);
			PlotAreaBorderColor = PlotDef.BorderColor;
			PlotAreaBackground = PlotDef.BgColor;

			Culture = System.Globalization.CultureInfo.CurrentCulture;
			IsLegendVisible = false;
			PlotType = PlotType.XY;
			DefaultFontSize = 10;

			Axes.Add(dateAxis);
			Axes.Add(mainAxis);

			// Tick labels are formatted by PlotDef.DateFormat against this axis.
			dateAxis.LabelFormatter = d => PlotDef.DateFormat(dateAxis, d);
		}

		public void Set(Stats stats)
		{
			Series.Clear();

			Series.Add(new LineSeries
			{
				Color = color = KnownColor.Get("RoyalBlue"),
				TrackerFormatString = PlotDef.TrackerFormat,
				StrokeThickness = PlotDef.StrokeThickness,
				ItemsSource = CreatePoints(stats.Signals),
				CanTrackerInterpolatePoints = true,
				Title = stats.SourceName
			});

			InvalidatePlot(true);
		}

		public void Clear()
		{
			Series.Clear();
			InvalidatePlot(true);
		}

		private static System.Collections.Generic.IEnumerable<DataPoint> CreatePoints(System.Collections.Generic.IEnumerable<Signal> signals)
		{
			// For example, ProfitPc values of 0.02 and then -0.01 plot 2 and then 1 at the two
			// signal dates. The iterator is lazy, so the sum is recomputed each time OxyPlot
			// enumerates ItemsSource.
			double acc = 0;

			foreach(Signal signal in signals)
			{
				acc += signal.ProfitPc * 100;
				yield return DateTimeAxis.CreateDataPoint(signal.Date, acc);
			}
		}

		private string FormatDate(double d)
		{
			return PlotDef.DateFormat(dateAxis, d);
		}
	}
}
