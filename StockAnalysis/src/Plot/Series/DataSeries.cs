/*
 * Keeps price bars in ascending X, with their line settings, for derived series to draw. When
 * Color is automatic, SetDefaultValues takes the plot's default color into defaultColor, and
 * ActualColor returns it from then on. UpdateMaxMin widens the axis ranges so every bar fits.
 */
using System.Collections.Generic;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace StockAnalysis.Plot.Series {
    /// <summary>
    /// Base of the series that draw whole price bars: the bars in ascending X and their line
    /// settings.
    /// </summary>
    public abstract class DataSeries: XYAxisSeries {
        /// <summary>
        /// Filled only when Color is automatic; otherwise ActualColor returns Color itself.
        /// </summary>
        private OxyColor defaultColor;

        protected DataSeries() {
            Items = new List<DataItem>();
            Color = OxyColors.Automatic;
            StrokeThickness = 1;
            LineStyle = LineStyle.Solid;
            LineJoin = LineJoin.Miter;
        }

        public List<DataItem> Items { get; private set; }

        public OxyColor Color { get; set; }

        public OxyColor ActualColor {
            get { return Color.GetActualColor(defaultColor); }
        }

        public double StrokeThickness { get; set; }

        public LineStyle LineStyle { get; set; }

        public LineJoin LineJoin { get; set; }

        /// <summary>
        /// Property names read from bars that are not a <see cref="DataItem"/>.
        /// </summary>
        public string DataFieldX { get; set; }

        public string DataFieldHigh { get; set; }

        public string DataFieldLow { get; set; }

        public string DataFieldOpen { get; set; }

        public string DataFieldClose { get; set; }

        protected ScreenPoint Transform(double x, double y) {
            return Transform(new DataPoint(x, y));
        }

        /// <summary>
        /// Open and close are not checked: a bar counts when its X and both ends of its high-low
        /// range are valid on their axes.
        /// </summary>
        protected bool IsValidItem(DataItem item, Axis xaxis, Axis yaxis) {
            return xaxis.IsValidValue(item.X) && yaxis.IsValidValue(item.High) && yaxis.IsValidValue(item.Low);
        }

        protected override void SetDefaultValues() {
            if (Color.IsAutomatic()) {
                defaultColor = PlotModel.GetDefaultColor();
            }
        }

        protected override void UpdateMaxMin() {
            base.UpdateMaxMin();
            // Each bar's X gives both ends of its X range, and Low to High its Y range: bars
            // 99–104 and 101–110 give Y from 99 to 110.
            InternalUpdateMaxMin(Items, i => i.X, i => i.X, i => i.Low, i => i.High);
        }
    }
}
