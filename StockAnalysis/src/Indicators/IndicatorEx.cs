/*
 * Moving-average helpers for indicators: a simple average over a window and a single exponential
 * smoothing step. Each works on raw numbers or on bars mapped to values through the data set's
 * MapY.
 */
namespace StockAnalysis.Indicators
{
    using StockAnalysis.Core;
    using StockAnalysis.Interfaces;

    public static class IndicatorEx
    {
        public static double SMA(double[] points, int startIndex, int length)
        {
            // Averages points[startIndex] through points[startIndex + length - 1]. For example,
            // start 2 and length 3 over 1, 2, 3, 4, 5 gives (3 + 4 + 5) / 3 = 4. A length of 0
            // gives NaN, because 0.0 / 0 is NaN.
            int end = (startIndex + length);
            double sum = 0.0;
            for (int i = startIndex; i < end; i++) sum += points[i];
            return sum / length;
        }

        public static double SMA<T>(this Indicator<T> indicator, int startIndex, int length) where T : IData
        {
            int end = (startIndex + length);
            double sum = 0.0;
            for (int i = startIndex; i < end; i++) sum += indicator.Parent.MapY(indicator.Parent.Data[i]);
            return sum / length;
        }

        public static double EMA(double value, double k, double prevEMA)
        {
            // Moves the previous average toward the new value by the fraction k. For example, k =
            // 0.5, value 10 and previous 6 give (10 - 6) * 0.5 + 6 = 8.
            return (value - prevEMA) * k + prevEMA;
        }

        public static double EMA<T>(this Indicator<T> indicator, T data, double k, double prevEMA) where T : IData
        {
            return EMA(indicator.Parent.MapY(data), k, prevEMA);
        }

    }
}
