/*
 * OxyPlot model for a stock chart, with a date axis along the bottom and two stacked value axes.
 * The main panel holds prices and overlay indicators, and the sub panel below it holds other
 * indicators. The price series is inserted at Series index 0 and indicator series follow it.
 * Per-bar AxisBound arrays collect each bar's value range, and whenever the date axis moves,
 * VerticalBounds rescans the visible bars to fit both value axes. SetData must run first, because
 * it creates the arrays that SetValues and the bound code index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Wpf;
using StockAnalysis.Core;
using StockAnalysis.Interfaces;
using DataPoint = OxyPlot.DataPoint;
using LineSeries = OxyPlot.Series.LineSeries;
using Series = OxyPlot.Series.Series;

namespace StockAnalysis.Plot
{
    public  class StockPlot : PlotModel
    {
        readonly DateTimeAxis dateAxis;

        readonly LinearAxis mainAxis;

        readonly LinearAxis subAxis;

        /// <summary>
        /// Extremes from the last scan: slots 0 and 1 hold the main panel minimum and maximum, and
        /// slots 2 and 3 hold the sub panel minimum and maximum.
        /// </summary>
        readonly double[] vertical;

        /// <summary>
        /// Price-only bounds per bar, kept so that overlays can be dropped and the price range
        /// restored.
        /// </summary>
        AxisBound[] mainData;

        /// <summary>
        /// Per-bar bounds of indicator series drawn on the main panel.
        /// </summary>
        AxisBound[] mainOver;

        /// <summary>
        /// Main panel bounds per bar, combining price and overlay bounds; VerticalBounds reads
        /// these.
        /// </summary>
        AxisBound[] main;

        AxisBound[] sub;

        /// <summary>
        /// Set while VerticalBounds runs, so a call reached from its own axis updates returns at
        /// once.
        /// </summary>
        bool changing;

        #region Creation
        public StockPlot()
        {
            dateAxis = new DateTimeAxis
            {
                Position = AxisPosition.Bottom,
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.Dot,
                MajorGridlineColor = PlotDef.BorderColor,
                TickStyle = TickStyle.Inside,
                TicklineColor = PlotDef.BgColor,
                TextColor = PlotDef.FontColor,
                MajorTickSize = 0,
                MinorTickSize = 0,
                MinorIntervalType = DateTimeIntervalType.Days,
                IntervalType = DateTimeIntervalType.Auto,
                TimeZone = TimeZoneInfo.Local,
            };

            // The main panel spans 31% to 99.5% of the plot height and the sub panel 1% to 28%.
            // Pan and zoom are off because VerticalBounds sets both ranges.
            mainAxis = new LinearAxis
            {
                Position = AxisPosition.Left,
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.Dot,
                MajorGridlineColor = PlotDef.BorderColor,
                TickStyle = TickStyle.Inside,
                TextColor = PlotDef.FontColor,
                MajorTickSize = 5,
                MinorTickSize = 0,
                IntervalLength = 50,
                Key = PlotDef.MainAxisKey,
                StartPosition = 0.31,
                EndPosition = 0.995,
                IsPanEnabled = false,
                IsZoomEnabled = false
            };

            subAxis = new LinearAxis
            {
                Position = AxisPosition.Left,
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.Dot,
                MajorGridlineColor = PlotDef.BorderColor,
                TickStyle = TickStyle.Inside,
                TextColor = PlotDef.FontColor,
                MajorTickSize = 5,
                MinorTickSize = 0,
                IntervalLength = 30,
                Key = PlotDef.SubAxisKey,
                StartPosition = 0.01,
                EndPosition = 0.28,
                IsPanEnabled = false,
                IsZoomEnabled = false
            };

            PlotMargins = new OxyThickness(double.NaN, 0, 0, double.NaN);
            Padding = new OxyThickness(0,0,0,0);
            PlotAreaBorderColor = PlotDef.BorderColor;
            PlotAreaBackground = PlotDef.BgColor;
            Culture = CultureInfo.CurrentCulture;
            IsLegendVisible = false;
            PlotType = PlotType.XY;
            DefaultFontSize = 10;
            Axes.Add(dateAxis);
            Axes.Add(mainAxis);
            Axes.Add(subAxis);
            dateAxis.LabelFormatter = d => PlotDef.DateFormat(dateAxis, d);
            // Any pan or zoom of the date axis refits both value axes to the bars now in view.
            dateAxis.AxisChanged += (s, e) => VerticalBounds();
            vertical = new double[4];
        }
        #endregion

        IEnumerable<DataPoint> CreatePoints(IValues values)
        {
            // SetValues passes only series with a real value, so First finds one. Leading NaN bars
            // take the first real value so they do not stretch the axis toward zero.
            double first = values.First(v => !double.IsNaN(v));

            // The loop runs over main's length, so values must hold at least that many bars.
            // Bounds are updated as the sequence is enumerated, not when CreatePoints is called.
            // For values NaN, NaN, 5, 7, points are yielded for bars 2 and 3 and the bounds
            // receive 5, 5, 5, 7.
            for (int i = 0; i < main.Length; i++)
            {
                if (!double.IsNaN(values[i]))
                {
                    yield return new DataPoint(main[i].X, values[i]);
                    first = values[i];
                }
                // Overlay values widen both the overlay bounds and the merged main bounds; other
                // series feed the sub panel.
                if (values.Output.HasFlag(ValuesOut.MainPlot))
                {
                    mainOver[i].AddValue(first);
                    main[i].AddValue(first);
                }
                else
                {
                    sub[i].AddValue(first);
                }
            }
        }

        public DateTimeAxis XAxis
        {
            get
            {
                return dateAxis;
            }
        }

        /// <summary>
        /// With includeData false, keeps the price series at index 0, restores price-only bounds
        /// and drops the overlay bounds; returns early before SetData has created the arrays.
        /// </summary>
        public void Clear(bool includeData)
        {
            if (!Series.Any())
            {
                return;
            }

            if (!includeData)
            {
                // Copies of the price bounds replace the merged ones, so removed overlays stop
                // widening the main axis.
                for (int i = 0; i < sub.Length; i++)
                {
                    main[i] = mainData[i].Clone();
                    mainOver[i].Reset();
                    sub[i].Reset();
                }
                var keep = Series[0];
                Series.Clear();
                Series.Add(keep);
            }
            else
            {
                Series.Clear();
            }
            PlotView.InvalidatePlot(true);
        }

        public void DefaultView()
        {
            // The date range opens one axis unit past the first and last bar and is also set as
            // the absolute limit, so panning stays within the data.
            dateAxis.AbsoluteMinimum = dateAxis.Minimum = main.First().X - 1;
            dateAxis.AbsoluteMaximum = dateAxis.Maximum = main.Last().X + 1;
            ResetAllAxes();
            PlotView.InvalidatePlot(true);
        }

        public void SetData(IDataPlot plot, bool refreshData = false)
        {
            // The cast applies to Tick alone, so the minimum span is five whole ticks; a Tick of
            // 1.5 gives 5.
            dateAxis.MinimumRange = (int) plot.Tick*5;
            if (refreshData)
            {
                // Refresh: the arrays must already exist with the same bar count. New price bounds
                // are merged with the overlay bounds already collected, and the old price series
                // at index 0 is removed so the new one can replace it below.
                for (int i = 0; i < main.Length; i++)
                {
                    main[i] = (mainData[i] = plot.GetBoundsAt(i)).Merge(mainOver[i]);
                }
                Series.RemoveAt(0);
            }
            else
            {
                // New data: all four arrays are rebuilt for the new bar count and every series is
                // dropped.
                mainData = new AxisBound[plot.Data.Length];
                mainOver = new AxisBound[plot.Data.Length];
                main = new AxisBound[plot.Data.Length];
                sub = new AxisBound[plot.Data.Length];
                for (int i = 0; i < plot.Data.Length; i++)
                {
                    mainData[i] = plot.GetBoundsAt(i);
                    main[i] = plot.GetBoundsAt(i);
                    mainOver[i] = new AxisBound(plot.Data[i].Date);
                    sub[i] = new AxisBound(plot.Data[i].Date);
                }
                Series.Clear();
            }

            switch (plot.SeriesType)
            {
                case SeriesType.Line:
                    // Inserting at index 0 keeps the price series first, which Clear relies on
                    // when it keeps Series[0].
                    Series.Insert(0, PlotDef.LineSeries(plot, true, plot.CreatePoints()));
                    break;
                case SeriesType.Candle:
                    Series.Insert(0, PlotDef.CandleSeries(plot, true, plot.CreateItems()));
                    break;
                case SeriesType.Area:
                    Series.Insert(0, PlotDef.AreaSeries(plot, true, plot.CreatePoints()));
                    break;
            }
            // A refresh keeps the current zoom and only refits the value axes; new data resets the
            // view to the full range.
            if (refreshData)
            {
                VerticalBounds();
            }
            else
            {
                DefaultView();
            }
        }

        public void SetValues<T>(IEnumerable<T> values) where T : IValues
        {
            // Clearing first removes earlier indicator series and resets the overlay and sub
            // bounds, so those values are not counted twice.
            Clear(false);
            // A series with no value yet (data shorter than the indicator's period) is not drawn.
            foreach (T v in values.Where(v => v.Any(d => !double.IsNaN(d))).OrderBy(v => v.Layer))
            {
                // Series are added in ascending Layer order, so lower layers are drawn first,
                // beneath higher ones. Only Line and Area types produce a series.
                switch (v.SeriesType)
                {
                    case SeriesType.Line:
                        Series.Add(PlotDef.LineSeries(v, v.Output.HasFlag(ValuesOut.MainPlot), CreatePoints(v)));
                        break;
                    case SeriesType.Area:
                        Series.Add(PlotDef.AreaSeries(v, v.Output.HasFlag(ValuesOut.MainPlot), CreatePoints(v)));
                        break;
                }
            }
            VerticalBounds();
        }

        protected override void RenderOverride(IRenderContext rc, OxyRect rect)
        {
            base.RenderOverride(rc, rect);
            // This runs after the base rendering, so the 2-pixel border-colored line lies on top.
            // It sits 8 pixels below the main axis's ScreenMax.Y and runs from just left of the
            // plot to one pixel past the date axis end.
            rc.DrawLine(-1, mainAxis.ScreenMax.Y+8, dateAxis.ScreenMax.X +1, mainAxis.ScreenMax.Y+8, OxyPen.Create(PlotAreaBorderColor, 2), EdgeRenderingMode.Automatic);
        }

        void VerticalBounds()
        {
            if (changing || !Series.Any())
            {
                return;
            }
            changing = true;
            vertical[0] = vertical[2] = double.MaxValue;
            vertical[1] = vertical[3] = double.MinValue;

            int from = this.GetIndex(main, dateAxis.ActualMinimum);
            int to = this.GetIndex(main, dateAxis.ActualMaximum);
            // Scans bars from the index at the axis minimum up to, but not including, the index at
            // the axis maximum.
            for (int i = from; i < to; i++)
            {
                vertical[0] = Math.Min(vertical[0], main[i].Min);
                vertical[1] = Math.Max(vertical[1], main[i].Max);
                vertical[2] = Math.Min(vertical[2], sub[i].Min);
                vertical[3] = Math.Max(vertical[3], sub[i].Max);
            }
            // Each limit is pushed outward by a fraction of its own magnitude. With a padding of
            // 0.05, a range of 100 to 120 becomes 95 to 126.
            mainAxis.Minimum = vertical[0] - Math.Abs(vertical[0])*PlotDef.AxisPadding;
            mainAxis.Maximum = vertical[1] + Math.Abs(vertical[1])*PlotDef.AxisPadding;
            // The sub axis keeps its previous limits unless the visible sub bounds give a minimum
            // strictly below the maximum.
            if (vertical[2] < vertical[3])
            {
                subAxis.Minimum = vertical[2] - Math.Abs(vertical[2])*PlotDef.AxisPadding;
                subAxis.Maximum = vertical[3] + Math.Abs(vertical[3])*PlotDef.AxisPadding;
            }

            PlotView.InvalidatePlot(true);
            changing = false;
        }
    }
}
