namespace StockAnalysis.Plot
{
    using System.Linq;

    using Core;
    using Interfaces;

    using Helper;

    using OxyPlot;
    using OxyPlot.Series;

    /// <summary>
    /// Plots the main data series. Only the LINE series type adds a line, with points mapped
    /// through the data's MapY. Other types add no series before the base handling runs.
    /// </summary>
    public class DataPlot : StockPlot
    {

        public DataPlot() : base(true)
        {

        }

        protected override void OnSetPlotData<T>(IDataPlot<T> data)
        {
            switch (data.SeriesType)
            {
                case SeriesType.LINE:
                    AddLineSeries(data, data.Data.Select(d => StockPlotEx.ToPoint(d, data.MapY)));
                    break;
                default:
                    break;
            }

            base.OnSetPlotData(data);
        }

        /// <summary>
        /// Expects the first series to be a LineSeries, which OnSetPlotData adds for LINE data,
        /// then redraws with updated data.
        /// </summary>
        public void ChangeColor(KnownColor color)
        {
            (Series[0] as LineSeries).Color = color;
            PlotView.InvalidatePlot(true);
        }

    }

}
