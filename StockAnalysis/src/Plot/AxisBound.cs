/*
 * Holds the vertical range (Min, Max) seen at one X position, with X kept as a double and DateTime
 * values converted through OxyPlot's axis conversion. The constructors that take only X start with
 * an empty range through Reset, and AddValue then widens it one value at a time. Instances compare
 * by X alone, and Merge joins two bounds at the same X into a new instance.
 */
using System;
using OxyPlot.Axes;

namespace StockAnalysis.Plot {
    public class AxisBound : IComparable {
        public AxisBound(double x) {
            X = x;
            Reset();
        }

        public AxisBound(DateTime x) {
            X = Axis.ToDouble(x);
            Reset();
        }

        public AxisBound(DateTime x, double y) {
            X = Axis.ToDouble(x);
            Min = Max = y;
        }

        public AxisBound(DateTime x, double min, double max) {
            X = Axis.ToDouble(x);
            Min = min;
            Max = max;
        }

        private AxisBound() { }

        public double Max { get; private set; }
        public double Min { get; private set; }
        public double X { get; private set; }

        #region IComparable Members

        /// <summary>
        /// Orders by X only, so bounds with different ranges at the same X compare as equal; an
        /// argument that is not an AxisBound fails the cast.
        /// </summary>
        public int CompareTo(object obj) {
            return X.CompareTo(((AxisBound) obj).X);
        }

        #endregion

        public void AddValue(double value) {
            Min = Math.Min(Min, value);
            Max = Math.Max(Max, value);
        }

        /// <summary>
        /// Min starts at the largest double and Max at the smallest, so the first AddValue sets
        /// both; after Reset, AddValue(5) gives Min = Max = 5.
        /// </summary>
        public void Reset() {
            Min = double.MaxValue;
            Max = double.MinValue;
        }

        public AxisBound Clone() {
            return new AxisBound {
                X = X,
                Min = Min,
                Max = Max
            };
        }

        /// <summary>
        /// Returns null when the X values differ; otherwise the result spans both ranges and
        /// neither input is changed.
        /// </summary>
        public AxisBound Merge(AxisBound bound) {
            if (bound.CompareTo(this) != 0) {
                return null;
            }
            return new AxisBound {
                X = X,
                Min = Math.Min(Min, bound.Min),
                Max = Math.Max(Max, bound.Max)
            };
        }
    }
}
