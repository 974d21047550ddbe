/*
 * Holds one named series of indicator values, sized to the data length and given a random plot
 * color when it is created.
 */
namespace StockAnalysis.Core
{

    using StockAnalysis.Interfaces;
    using StockAnalysis.Tools;
    using StockAnalysis.Plot;

    public class PointSet : IValueSet, IPlot
    {
        public double[] Values { get; private set; }
        public KnownColor Color { get; set; }
        public string Title { get; private set; }
        public string Name => Title;
        public SeriesType SeriesType { get; private set; }

        public PointSet(string title, SeriesType seriesType, int length)
        {
            Title = title;
            StockPlotEx.SetRandomColor(this);
            SeriesType = seriesType;
            // Holds one slot per bar, and its length is fixed here, so a different bar count needs
            // a new PointSet.
            Values = new double[length];
        }

    }

}
