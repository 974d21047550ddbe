using StockAnalysis.Interfaces;
using StockAnalysis.Tools;
using System;
using System.Linq;

namespace StockAnalysis.Core.IndicatorTypes
{
	public static class IndExt
	{
		public static double Sma(this IValues values, int startIndex, int length)
		{
			// Reads indices startIndex to startIndex + length - 1; a NaN among them throws instead
			// of poisoning the sum.
			var end = startIndex + length;
			double sum = 0;
			for (int i = startIndex; i < end; i++)
			{
				if (values[i].IsNaN()) throw new ArithmeticException("Nelze korektně přičíst double.NaN");

				sum += values[i];
			}

			return sum / length;
		}

		/// <summary>
		/// Averages only the first length items; for a series past the start, a later index is
		/// never used. Data shorter than length is read only as far as it goes; its average is
		/// never used, as no bar reaches the period.
		/// </summary>
		public static double Sma(this Data[] data, Func<Data, double> map, int length)
		{
			double sum = 0;
			for (int i = 0; i < length && i < data.Length; i++)
			{
				sum += map(data[i]);
			}

			return sum / length;
		}

		/// <summary>
		/// Smoothed moving average, e.g. period 5, previous 10, value 15 gives (40 + 15) / 5 = 11.
		/// </summary>
		public static double Smma(double value, int period, double prevSmma)
		{
			return (prevSmma * (period - 1) + value) / period;
		}

		public static double Ema(this double value, int period, double prevEma)
		{
			const int smoothing = 2;
			// Weight is 2 / (period + 1), e.g. 2 / 13 for period 12.
			double weightMultiplier = (double)smoothing / (period + 1);
			return (value - prevEma) * weightMultiplier + prevEma;
		}

		public static double TypicalPrice(this Data data)
		{
			return (data.High + data.Low + data.Close) / 3;
		}

		public static double MedianPrice(this Data data)
		{
			return (data.High + data.Low) / 2;
		}

		/// <summary>
		/// Pushes before averaging, so the current typical price is part of the mean. Until the
		/// queue is full, unfilled zero slots drag the mean down.
		/// </summary>
		public static double Cci(this FixedQueue<double> queue, Data data)
		{
			var tp = TypicalPrice(data);
			queue.Push(tp);

			var mean = queue.Average();
			var meanDeviation = queue.Average(x => Math.Abs(x - mean));

			// A flat window makes the mean deviation zero and yields infinity or NaN.
			return (tp - mean) / (0.015 * meanDeviation);
		}

		public static bool IsNaN(this double number)
		{
			return double.IsNaN(number);
		}
	}
}
