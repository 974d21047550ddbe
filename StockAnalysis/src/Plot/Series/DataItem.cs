using System.Collections.Generic;
using OxyPlot.Series;

namespace StockAnalysis.Plot.Series {
    /// <summary>
    /// One price bar of a <see cref="DataSeries"/>: X with high, low, open and close.
    /// </summary>
    public class DataItem: HighLowItem {
        public DataItem(double x, double high, double low, double open, double close)
            : base(x, high, low, open, close) {
        }

        /// <summary>
        /// Index of the last item whose X is not greater than x, or 0 when there is none; items
        /// must be in ascending X, and the search walks from startIndex.
        /// </summary>
        public static int FindIndex(List<DataItem> items, double x, int startIndex) {
            if (items.Count == 0) {
                return 0;
            }
            var i = System.Math.Max(0, System.Math.Min(startIndex, items.Count - 1));
            while (i > 0 && items[i].X > x) {
                i--;
            }
            while (i + 1 < items.Count && items[i + 1].X <= x) {
                i++;
            }
            return i;
        }
    }
}
