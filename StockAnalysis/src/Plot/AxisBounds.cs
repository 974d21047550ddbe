/*
 * Stores a date's position as an OxyPlot axis number, together with the lowest and highest y
 * values recorded at that position.
 */
namespace StockAnalysis.Plot
{
    using System;
    using OxyPlot.Axes;

    public class AxisBounds
    {
        public double Max { get; private set; }
        public double Min { get; private set; }

        public double X { get; private set; }

        public AxisBounds(DateTime x)
        {
            X = DateTimeAxis.ToDouble(x);
            // Starts inverted, with Max at the smallest double and Min at the largest, so the
            // first AddValue sets both to that value.
            Max = double.MinValue;
            Min = double.MaxValue;
        }

        public AxisBounds(DateTime x, double y)
        {
            X = DateTimeAxis.ToDouble(x);
            Max = Min = y;
        }

        public void AddValue(double value)
        {
            Min = Math.Min(Min, value);
            Max = Math.Max(Max, value);
        }

    }

}
