/*
 * Extension helpers that connect data sets to OxyPlot charts. They turn Data arrays into points or
 * candle items, compute axis bounds and search indices, recolour and pan series, set mouse
 * bindings, and export the view as PNG. ExportView restyles the model for a white background,
 * renders it, then restores the saved colours, font sizes and backgrounds whether or not the write
 * succeeded.
 */
using StockAnalysis.Core;
using StockAnalysis.Interfaces;
using StockAnalysis.Plot.Series;
using StockAnalysis.Tools;
using Microsoft.Win32;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Wpf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace StockAnalysis.Plot
{
    public static class PlotExt
    {
        /// <summary>
        /// Candle series span Low to High for each bar; other series use the single selected source
        /// value.
        /// </summary>
        public static AxisBound GetBoundsAt(this IDataPlot dataPlot, int dataIndex)
        {
            var data = dataPlot.Data[dataIndex];
            if (dataPlot.SeriesType == SeriesType.Candle)
                return new AxisBound(data.Date, data.Low, data.High);
            else return new AxisBound(data.Date, data.DataSource);
        }

        public static void SetColor(this PlotModel model, int index, KnownColor color)
        {
            // AreaSeries derives from LineSeries in OxyPlot, so an area gets the line colour plus
            // a half-transparent fill (alpha 125 of 255) in the same hue.
            var series = model.Series[index];
            if (series is LineSeries)
            {
                (series as LineSeries).Color = color;
                if (series is AreaSeries)
                {
                    var areaSeries = series as AreaSeries;
                    areaSeries.Fill = areaSeries.Color2 = OxyColor.FromArgb(125, color.Value.R, color.Value.G, color.Value.B);
                }
            }
            else if (series is DataSeries) (series as DataSeries).Color = color;
            // Passing false redraws without recomputing the series data.
            model.PlotView.InvalidatePlot(false);
        }

        /// <summary>
        /// Only line and area series change; others keep their colours. The factor is applied to
        /// the current colours, so repeated calls compound.
        /// </summary>
        public static void AdjustColors(this PlotModel model, double factor)
        {
            LineSeries lineSer;
            AreaSeries areaSer;
            foreach (var series in model.Series)
            {
                if (series is LineSeries)
                {
                    lineSer = series as LineSeries;
                    lineSer.Color = lineSer.Color.ChangeIntensity(factor);
                    if (series is AreaSeries)
                    {
                        areaSer = series as AreaSeries;
                        // Fill and Color2 both take the dimmed fill, keeping the area one colour.
                        areaSer.Fill = areaSer.Color2 = areaSer.Fill.ChangeIntensity(factor);
                    }
                }
            }
        }

        public static IEnumerable<DataPoint> CreatePoints(this IDataPlot set)
        {
            // Dates become axis doubles so the points line up on a DateTimeAxis.
            return set.Data.Select(d => DateTimeAxis.CreateDataPoint(d.Date, d.DataSource));
        }

        public static IEnumerable<DataItem> CreateItems(this IDataPlot set)
        {
            // Arguments go in high, low, open, close order, not OHLC.
            return set.Data.Select(d => new DataItem(Axis.ToDouble(d.Date), d.High, d.Low, d.Open, d.Close));
        }

        public static void BindStockPlot(this IPlotView view)
        {
            var ctrl = view.ActualController;
            // All default bindings are removed first, so only these gestures work: left tracks
            // points, right pans, Shift+right zooms a rectangle, wheel zooms.
            ctrl.UnbindAll();
            ctrl.BindMouseDown(OxyMouseButton.Left, PlotCommands.PointsOnlyTrack);
            ctrl.BindMouseDown(OxyMouseButton.Right, PlotCommands.PanAt);
            ctrl.BindMouseDown(OxyMouseButton.Right, OxyModifierKeys.Shift, PlotCommands.ZoomRectangle);
            ctrl.BindMouseWheel(OxyModifierKeys.None, PlotCommands.ZoomWheel);
        }

        public static void BindProfitPlot(this IPlotView view)
        {
            var ctrl = view.ActualController;
            ctrl.UnbindAll();
            // Profit plots allow point tracking only, with no pan or zoom.
            ctrl.BindMouseDown(OxyMouseButton.Left, PlotCommands.PointsOnlyTrack);
        }

        public static double HalfOfView(this StockPlot plot)
        {
            return (plot.XAxis.ActualMaximum - plot.XAxis.ActualMinimum) * 0.5;
        }

        public static void PanView(this StockPlot plot, double x)
        {
            // Keeps the visible width and centres it on x; e.g. a 10-unit view moved to x=3 with
            // AbsoluteMinimum 0 becomes -2..8, then is shifted to 0..10.
            var halfView = HalfOfView(plot);
            plot.XAxis.Minimum = x - halfView;
            plot.XAxis.Maximum = x + halfView;

            if (plot.XAxis.Minimum < plot.XAxis.AbsoluteMinimum)
            {
                plot.XAxis.Minimum = plot.XAxis.AbsoluteMinimum;
                plot.XAxis.Maximum = plot.XAxis.Minimum + halfView * 2;
            }
            else if (plot.XAxis.Maximum > plot.XAxis.AbsoluteMaximum)
            {
                plot.XAxis.Maximum = plot.XAxis.AbsoluteMaximum;
                plot.XAxis.Minimum = plot.XAxis.Maximum - halfView * 2;
            }
            // Reset drops any earlier pan or zoom so the new Minimum and Maximum take effect.
            plot.XAxis.Reset();
        }

        public static Data GetData(this TrackerHitResult result, Data[] data)
        {
            DateTime date = DateTimeAxis.ToDateTime(result.DataPoint.X);
            // Matches by exact date, so a point not on a data date gives null.
            return data.FirstOrDefault(d => d.Date.Equals(date));
        }

        public static int GetIndex(this StockPlot plot, AxisBound[] bounds, double value)
        {
            // Needs bounds sorted in the order AxisBound compares them; on a miss, ~index is the
            // insertion position, which equals bounds.Length when value lies past the end.
            var index = Array.BinarySearch(bounds, new AxisBound(value));
            if (index < 0) return ~index;
            else return index;
        }

        public static void SaveView(this PlotModel model)
        {
            // Empty models are skipped, as the default file name comes from the first series'
            // title.
            if (model.Series.Count == 0) return;
            var sfd = new SaveFileDialog()
            {
                Title = "Uložit aktuální pohled",
                FileName = model.Series[0].Title,
                DefaultExt = ".png",
                Filter = "Obrázek |*.png"
            };

            // ShowDialog returns a nullable bool, so only an explicit true exports.
            if (sfd.ShowDialog() == true) ExportView(model, sfd.FileName);
        }

        public static void ExportView(this PlotModel model, string fileName)
        {
            KnownColor highLight = KnownColor.FromResource("HighlightColor");
            // Saved per axis by index, and per line or area series, so the screen look can be
            // restored after export.
            var colors = new
            {
                SeriesColor = model.Series.OfType<LineSeries>().ToDictionary(s => s, s => new[] { s.Color, (s as AreaSeries)?.Fill ?? s.Color }),
                TextColor = model.Axes.Select(a => a.TextColor).ToArray(),
                FontSize = model.Axes.Select(a => a.FontSize).ToArray(),
                GridColor = model.Axes.Select(a => a.MajorGridlineColor).ToArray(),
                Background = model.PlotAreaBackground,
                Border = model.PlotAreaBorderColor
            };

            // Colours are dimmed for the white background and restored from the saved ones after.
            model.AdjustColors(0.85);
            model.PlotAreaBackground = OxyColors.White;
            model.PlotAreaBorderColor = highLight;
            foreach (var axis in model.Axes)
            {
                axis.TextColor = OxyColors.Black;
                axis.FontSize = 12;
                axis.MajorGridlineColor = highLight;
            }

            try
            {
                using (var stream = File.Create(fileName))
                {
                    var pngExporter = new PngExporter()
                    {
                        Background = model.PlotAreaBackground,
                        Width = (int)model.Width,
                        Height = (int)model.Height
                    };
                    pngExporter.Export(model, stream);
                }
            }
            catch
            {
                new Msg(MsgType.Error, "Export", "Nepodařilo se uložit aktuální pohled: " + fileName).Send();
            }

            //reset old settings
            foreach (var series in colors.SeriesColor)
            {
                series.Key.Color = series.Value[0];
                // For area series Value[1] holds the saved fill; for plain lines it repeats Color
                // and is not used.
                if (series.Key is AreaSeries area) area.Fill = area.Color2 = series.Value[1];
            }
            model.PlotAreaBackground = colors.Background;
            model.PlotAreaBorderColor = colors.Border;
            // Axis settings are restored by position, so the axes collection must be unchanged
            // since it was saved.
            for (int i = 0; i < model.Axes.Count; i++)
            {
                model.Axes[i].TextColor = colors.TextColor[i];
                model.Axes[i].FontSize = colors.FontSize[i];
                model.Axes[i].MajorGridlineColor = colors.GridColor[i];
            }
        }
    }
}
