/*
 * Shared plot styling plus factories for line, area and candle series. Each factory puts its
 * series on the main or sub Y axis according to the main flag, takes title and color from the
 * IPlot, and copies in the given points or items. The line and area series also share the private
 * Decimator, which thins screen points before drawing.
 */
using System.Collections.Generic;
using System.Linq;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using StockAnalysis.Interfaces;
using StockAnalysis.Tools;

namespace StockAnalysis.Plot {
    using Series;

    public static class PlotDef {
        public static readonly KnownColor BorderColor = KnownColor.FromResource("WindowBackgroundColor");
        public static readonly KnownColor BgColor = KnownColor.FromResource("DarkBackgroundColor");
        public static readonly KnownColor FontColor = KnownColor.FromResource("ForegroundColor");
        /// <summary>
        /// Shows argument 2 as a day.month.year date and argument 4 with five decimals; which
        /// values sit at those indices depends on the arguments each series hands to the tracker.
        /// </summary>
        public const string TrackerFormat = "[{2:dd.MM.yyyy}] {4:#0.00000}";
        public const string MainAxisKey = "mainAxis";
        public const string SubAxisKey = "subAxis";
        public const double StrokeThickness = 1;
        public const double AxisPadding = 0.015;
        
        private const double MinimumSegmentLength = 2.5;
        
        /// <summary>
        /// Shows the full date while the axis minor step is below 31 days, which is the unit of a
        /// DateTimeAxis, and only the year for wider steps.
        /// </summary>
        public static string DateFormat(this DateTimeAxis axis, double date) {
            var dt = DateTimeAxis.ToDateTime(date);
            return dt.ToString(axis.ActualMinorStep < 31 ? "dd.MM.yyyy" : "yyyy");
        }

        public static LineSeries LineSeries(IPlot plot, bool main, IEnumerable<DataPoint> points) {
            var result = new LineSeries {
                YAxisKey = main ? MainAxisKey : SubAxisKey,
                TrackerFormatString = TrackerFormat,
                CanTrackerInterpolatePoints = false,
                StrokeThickness = StrokeThickness,
                Title = plot.Name,
                Color = plot.Color,
                Decimator = Decimator,
                MinimumSegmentLength = MinimumSegmentLength
            };
            result.Points.AddRange(points);
            return result;
        }

        public static AreaSeries AreaSeries(IPlot plot, bool main, IEnumerable<DataPoint> points) {
            // The second line and the fill both use the color from TransColor, while the outline
            // keeps plot.Color.
            var color = plot.Color.TransColor();
            var result = new AreaSeries {
                YAxisKey = main ? MainAxisKey : SubAxisKey,
                TrackerFormatString = TrackerFormat,
                CanTrackerInterpolatePoints = false,
                StrokeThickness = StrokeThickness,
                Title = plot.Name,
                Color = plot.Color,
                Decimator = Decimator,
                MinimumSegmentLength = MinimumSegmentLength,
                Color2 = color,
                Fill = color
            };
            result.Points.AddRange(points);
            // The second point list is a baseline at Y 0 from the first X to the last, so the area
            // fills down to zero; First() and Last() throw on an empty sequence.
            result.Points2.AddRange(new[] {
                new DataPoint(result.Points.First().X, 0),
                new DataPoint(result.Points.Last().X, 0),
            });
            return result;
        }

        public static CandleSeries CandleSeries(IPlot plot, bool main, IEnumerable<DataItem> items) {
            var result = new CandleSeries {
                YAxisKey = main ? MainAxisKey : SubAxisKey,
                TrackerFormatString = TrackerFormat,
                StrokeThickness = StrokeThickness,
                Title = plot.Name,
                Color = plot.Color,
                MinCandleWidth = 1.5,
                MinCandleGap = 1.5,
            };
            result.Items.AddRange(items);
            return result;
        }

        /// <summary>
        /// Keeps a screen point only when it lies more than 0.8 units right of the last kept one,
        /// starting from input[0]; for X at 0, 0.5, 1.0, 1.5 and 2.0 the output is 1.0 and 2.0.
        /// </summary>
        private static void Decimator(IList<ScreenPoint> input, IList<ScreenPoint> output) {
            var start = input[0];
            foreach (var next in input) {
                if (next.X - start.X > 0.8) {
                    output.Add(start = next);
                }
            }
        }
    }
}
