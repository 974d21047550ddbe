using System;
using System.IO;
using System.Linq;
using OxyPlot;
using OxyPlot.Axes;
using StockAnalysis.Core;
using StockAnalysis.Plot;
using StockAnalysis.Plot.Series;
using Xunit;

namespace StockAnalysis.Tests
{
	// Job 5: the pieces of the price chart that run on OxyPlot alone.
	public class PlotTests
	{
		// Job 5: the candle chart is drawn and the tracker reads the bar under the mouse.
		[Fact]
		public void CandleTracker_ReadsTheBarUnderTheMouse()
		{
			var data = new[]
			{
				new Data(Bars.Day(1), 10, 12, 9, 11, 0, 11),
				new Data(Bars.Day(2), 11, 14, 10, 13, 0, 13),
				new Data(Bars.Day(3), 13, 13, 8, 9, 0, 9)
			};
			var series = new CandleSeries();
			series.Items.AddRange(data.Select(d => new DataItem(Axis.ToDouble(d.Date), d.High, d.Low, d.Open, d.Close)));
			var model = new PlotModel();
			model.Axes.Add(new DateTimeAxis { Position = AxisPosition.Bottom });
			model.Axes.Add(new LinearAxis { Position = AxisPosition.Left });
			model.Series.Add(series);
			// Rendering lays out the axes and draws the candles.
			new PdfExporter { Width = 600, Height = 400 }.Export(model, new MemoryStream());
			Assert.Null(model.GetLastPlotException());

			// At day 2 + 0.2 and price 12, day 2 is nearer (0.2² + 1² for its close of 13 or open
			// of 11) than day 3 (0.8² + 1² for its open or high of 13).
			double x = Axis.ToDouble(Bars.Day(2));
			var hit = series.GetNearestPoint(series.Transform(new DataPoint(x + 0.2, 12)), false);
			Assert.Same(data[1], hit.GetData(data));
			// More than one bar spacing (1 day) past the last bar there is no readout.
			Assert.Null(series.GetNearestPoint(series.Transform(new DataPoint(x + 2.5, 12)), false));
		}

		[Fact]
		public void Candles_MayShareX_ButNotStepBack()
		{
			var series = new CandleSeries();
			series.Items.AddRange(new[] { new DataItem(1, 2, 1, 1, 2), new DataItem(1, 3, 1, 2, 3), new DataItem(2, 2, 1, 1, 2) });
			var model = new PlotModel();
			model.Series.Add(series);

			((IPlotModel)model).Update(true);
			Assert.Null(model.GetLastPlotException());
			// The shared X sets no candle width, so the rising bodies are still drawn.
			Assert.Contains("fill:rgb(10,140,10)", SvgExporter.ExportToString(model, 600, 400, false));

			series.Items.Add(new DataItem(1.5, 2, 1, 1, 2));
			((IPlotModel)model).Update(true);
			Assert.IsType<ArgumentException>(model.GetLastPlotException());
		}

		[Fact]
		public void AxisBound_FirstValueSetsBothEnds()
		{
			var bound = new AxisBound(Bars.Day(1));
			bound.AddValue(5);
			Assert.Equal(new[] { 5.0, 5 }, new[] { bound.Min, bound.Max });

			bound.AddValue(3);
			Assert.Equal(new[] { 3.0, 5 }, new[] { bound.Min, bound.Max });
		}

		[Fact]
		public void AxisBound_MergesOnlyTheSameDate()
		{
			var merged = new AxisBound(Bars.Day(1), 5, 10).Merge(new AxisBound(Bars.Day(1), 2, 8));
			Assert.Equal(new[] { 2.0, 10 }, new[] { merged.Min, merged.Max });

			Assert.Null(new AxisBound(Bars.Day(1), 5, 10).Merge(new AxisBound(Bars.Day(2), 5, 10)));
		}

		[Fact]
		public void GetIndex_FindsTheBarOrTheNextOne_InXOrder()
		{
			var bounds = new[] { new AxisBound(3.0), new AxisBound(1.0), new AxisBound(2.0) };
			Array.Sort(bounds);
			Assert.Equal(new[] { 1.0, 2, 3 }, bounds.Select(b => b.X));

			// GetIndex does not use the plot it extends.
			Assert.Equal(1, PlotExt.GetIndex(null, bounds, 2));
			Assert.Equal(2, PlotExt.GetIndex(null, bounds, 2.5));
		}
	}
}
