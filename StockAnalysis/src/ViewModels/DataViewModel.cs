/*
 * Drives the chart pane for one data set at a time. ChangeSource swaps the set, redraws it through
 * StockPlot and re-raises every property that reads it. The combo-box and colour setters write
 * choices back into the set and redraw only the data series. Constructor hooks make pointer hits
 * update TrackerData and make axis moves re-raise the slider values, which are computed live from
 * the x axis. ChangeClose recomputes closes through RunAsync and then broadcasts a Refresh event.
 */
using Caliburn.Micro;
using OxyPlot;
using OxyPlot.Axes;
using StockAnalysis.Caliburn;
using StockAnalysis.Core;
using StockAnalysis.Plot;
using StockAnalysis.Tools;
using System;
using System.Collections.Generic;

namespace StockAnalysis.ViewModels
{
    public class DataViewModel : Screen
    {
        readonly IEventAggregator events;
        Data trackerData;
        /// <summary>
        /// Null means nothing is shown; IsEnabled and the getters that depend on it fall back to
        /// defaults then.
        /// </summary>
        DataSet dataSet;
        bool adjClose;
        bool loaded;

        public DataViewModel(IEventAggregator events)
        {
            this.StockPlot = new StockPlot();
            this.StockPlot.TrackerChanged += this.SetTrackerData;
            this.StockPlot.XAxis.AxisChanged += this.XAxisChanged;
            this.events = events;
        }

        public StockPlot StockPlot
        {
            get;
            private set;
        }

        public bool IsEnabled
        {
            get { return this.dataSet != null; }
        }

        public bool IsNotCandle
        {
            get { return this.IsEnabled && this.dataSet.SeriesType != Core.SeriesType.Candle; }
        }

        public bool IsLoaded
        {
            get { return this.loaded; }
            set
            {
                this.loaded = value;
                this.NotifyOfPropertyChange(() => this.IsLoaded);
            }
        }

        public bool AdjClose
        {
            get { return this.adjClose; }
            set
            {
                this.adjClose = value;
                this.NotifyOfPropertyChange(() => this.AdjClose);
            }
        }

        public Data TrackerData
        {
            get { return this.trackerData; }
            set
            {
                this.trackerData = value;
                this.NotifyOfPropertyChange(() => this.TrackerData);
            }
        }

        public KnownColor PlotColor
        {
            // The getter returns null without a set. The setter writes into the current set, so it
            // needs IsEnabled, and then repaints plot series 0 with that colour.
            get { return this.IsEnabled ? this.dataSet.Color : null; }
            set
            {
                this.dataSet.Color = value;
                this.StockPlot.SetColor(0, this.dataSet.Color);
                this.NotifyOfPropertyChange(() => this.PlotColor);
            }
        }

        public IEnumerable<string> DataSource
        {
            get { return DescAttr.FromFieldsNameOf<DataSource>(); }
        }

        public string SelectedDataSource
        {
            // With no data set, the combo box shows Close as a placeholder.
            get { return DescAttr.FromFieldName(this.IsEnabled ? this.dataSet.DataSource : Core.DataSource.Close); }
            set
            {
                // FindField maps the combo's display name back to the enum field. Only the data
                // series is redrawn, leaving indicator values untouched.
                this.dataSet.SetDataSource(value.FindField<DataSource>());
                this.RefreshPlot(true);
                this.NotifyOfPropertyChange(() => this.SelectedDataSource);
            }
        }

        public IEnumerable<string> SeriesType
        {
            get { return DescAttr.FromFieldsNameOf<SeriesType>(); }
        }

        public string SelectedSeriesType
        {
            get { return DescAttr.FromFieldName(this.IsEnabled ? this.dataSet.SeriesType : Core.SeriesType.Candle); }
            set
            {
                this.dataSet.SeriesType = value.FindField<SeriesType>();
                this.RefreshPlot(true);
                // IsNotCandle depends on the series type, so it is re-raised too.
                this.NotifyOfPropertyChange(() => this.IsNotCandle);
                this.NotifyOfPropertyChange(() => this.SelectedSeriesType);
            }
        }

        public double HorizontalView
        {
            // The slider value is the view centre: a view of 40..60 with half-view 10 gives 50.
            get { return this.StockPlot.XAxis.ActualMinimum + this.StockPlot.HalfOfView(); }
        }

        public double HorizontalViewMin
        {
            // These bounds keep the centre half a view inside the axis: limits 0..100 and
            // half-view 10 give a slider range of 10..90.
            get { return this.StockPlot.XAxis.AbsoluteMinimum + this.StockPlot.HalfOfView(); }
        }

        public double HorizontalViewMax
        {
            get { return this.StockPlot.XAxis.AbsoluteMaximum - this.StockPlot.HalfOfView(); }
        }

        public void ChangeSource(DataSet source)
        {
            // Cleared first because it refers to the old set. A null source clears the plot;
            // otherwise a full refresh also draws the current indicator.
            this.TrackerData = null;
            this.dataSet = source;
            if (source == null)
                this.StockPlot.Clear(true);
            else
                this.RefreshPlot(false);

            this.NotifyOfPropertyChange(() => this.IsEnabled);
            this.NotifyOfPropertyChange(() => this.IsNotCandle);
            this.NotifyOfPropertyChange(() => this.PlotColor);
            this.NotifyOfPropertyChange(() => this.SelectedDataSource);
            this.NotifyOfPropertyChange(() => this.SelectedSeriesType);
        }

        public void PlotLoaded(object sender)
        {
            (sender as IPlotView).BindStockPlot();
        }

        public void DefaultView()
        {
            this.StockPlot.DefaultView();
        }

        public async void ChangeClose()
        {
            // After the closes change, a Refresh event on the UI thread lets other listeners
            // redraw this set.
            await this.dataSet.ChangeClose(this.RunAsync, this.adjClose);
            this.events.PublishOnUIThread(new EventDesc<DataSet>(this.dataSet, EventType.Refresh));
        }

        public void RefreshPlot(bool onlyData)
        {
            this.StockPlot.SetData(this.dataSet, onlyData);

            // Needs a non-null dataSet. Indicator values are pushed only on a full refresh with a
            // current indicator.
            if (onlyData || !this.dataSet.Indicators.HasCurrent)
                return;

            this.StockPlot.SetValues(this.dataSet.Indicators.Current.Values);
        }

        public void OnSliderMouseUp(object sender)
        {
            var half = this.StockPlot.HalfOfView();
            var slider = (System.Windows.Controls.Slider)sender;
            // A slider value of 50 with half-view 10 zooms to 40..60, so the span is kept.
            this.StockPlot.XAxis.Zoom(slider.Value - half, slider.Value + half);
        }

        public void Pan(DateTime date)
        {
            this.StockPlot.PanView(DateTimeAxis.ToDouble(date));
        }

        public void ZoomIn()
        {
            // ZoomAt scales about the view centre: 1.5 turns a 60-unit span into 40, and ZoomOut's
            // 0.5 turns it into 120.
            this.StockPlot.XAxis.ZoomAt(1.5, this.HorizontalView);
        }

        public void ZoomOut()
        {
            this.StockPlot.XAxis.ZoomAt(0.5, this.HorizontalView);
        }

        public void SaveView()
        {
            this.StockPlot.SaveView();
        }

        void XAxisChanged(object sender, AxisChangedEventArgs e)
        {
            // These properties have no backing fields, so each axis change must re-raise them for
            // the slider to follow pans and zooms.
            this.NotifyOfPropertyChange(() => this.HorizontalView);
            this.NotifyOfPropertyChange(() => this.HorizontalViewMin);
            this.NotifyOfPropertyChange(() => this.HorizontalViewMax);
        }

        void SetTrackerData(object sender, TrackerEventArgs e)
        {
            // A null hit leaves the last tracker data in place.
            if (e.HitResult == null)
                return;

            this.TrackerData = e.HitResult.GetData(this.dataSet.Data);
        }

        System.Threading.Tasks.Task RunAsync(Action f)
        {
            // Runner handed to DataSet.ChangeClose; it passes the action and the aggregator to the
            // Async extension.
            return f.Async<DataSet>(this.events);
        }
    }
}
