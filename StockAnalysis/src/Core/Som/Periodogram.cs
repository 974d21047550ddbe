/*
 * Computes a periodogram of a series. For each frequency from 0 up to 2π in steps of lambda, it
 * yields (α² + β²)/(2π). Here α and β are √(2/n)-scaled sums of x_t·cos and x_t·sin at (t+1) times
 * the frequency.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace StockAnalysis.Core.Som
{
	public static class Periodogram
	{
		public static IEnumerable<double> GetPeriodicity(this IEnumerable<double> values, int count, double lambda)
		{
			// A lambda of zero or less never advances the loop, so the sequence never ends.
			for(double i = 0; i <= 2 * Math.PI; i += lambda)
				yield return Periodocity(values, count, i);
		}

		private static double Periodocity(IEnumerable<double> values, int n, double lambda)
		{
			return (1/(2*Math.PI)) * Math.Pow(Alpha(values, n, lambda), 2) + (1 / (2 * Math.PI)) * Math.Pow(Beta(values, n, lambda), 2);
		}

		private static double Alpha(IEnumerable<double> values, int n, double lambda)
		{
			return Math.Sqrt(2.0/n) * values.Select((x, t) => x * Math.Cos((t+1) * lambda)).Sum();
		}

		private static double Beta(IEnumerable<double> values, int n, double lambda)
		{
			return Math.Sqrt(2.0/n) * values.Select((x, t) => x * Math.Sin((t+1) * lambda)).Sum();
		}
	}
}
