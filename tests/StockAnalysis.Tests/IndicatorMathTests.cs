using System;
using System.Linq;
using StockAnalysis.Core;
using StockAnalysis.Core.IndicatorTypes;
using StockAnalysis.Core.Som;
using StockAnalysis.Tools;
using Xunit;

namespace StockAnalysis.Tests
{
	// Job 6: the arithmetic the indicators (MACD, Aligátor, MFI, candles, clustering) are built on.
	public class IndicatorMathTests
	{
		private const int P = 9;

		[Fact]
		public void Sma_OverValues_AveragesTheWindow_AndRefusesNaN()
		{
			var values = new Values(SeriesType.Line, "v", 5, ValuesOut.Listed, null, 0);
			values.Clear(double.NaN);
			for (int i = 0; i < 4; i++) values[i] = i + 1; // 1, 2, 3, 4, NaN

			Assert.Equal(3, values.Sma(1, 3), P); // (2 + 3 + 4) / 3
			Assert.Throws<ArithmeticException>(() => values.Sma(2, 3));
		}

		[Fact]
		public void Sma_OverData_AveragesTheFirstBars()
		{
			var data = new[] { Bars.Bar(1, 2), Bars.Bar(2, 4), Bars.Bar(3, 6), Bars.Bar(4, 100) };

			Assert.Equal(4, data.Sma(d => d.Close, 3), P);
			// Fewer bars than the period (a short date range) are read only as far as they go.
			Assert.Null(Record.Exception(() => data.Sma(d => d.Close, 26)));
		}

		[Fact]
		public void Smma_And_Ema_StepFromThePreviousValue()
		{
			Assert.Equal(11, IndExt.Smma(14, 4, 10), P);  // (10 * 3 + 14) / 4
			Assert.Equal(15, IndExt.Ema(20, 3, 10), P);   // weight 2 / (3 + 1) = 0.5: 10 + (20 - 10) * 0.5
		}

		[Fact]
		public void Cci_OfAFullWindow()
		{
			var queue = new FixedQueue<double>(3);
			// Typical prices 1, 2, 6: mean 3, mean deviation (2 + 1 + 3) / 3 = 2,
			// CCI = (6 - 3) / (0.015 * 2) = 100.
			queue.Cci(Bars.Bar(1, 1));
			queue.Cci(Bars.Bar(2, 2));

			Assert.Equal(100, queue.Cci(new Data(Bars.Day(3), 6, 9, 3, 6, 0, 6)), P); // (9 + 3 + 6) / 3 = 6
		}

		[Fact]
		public void FixedQueue_WrapsOverTheOldest_AndIsInitiatedWhenFull()
		{
			var queue = new FixedQueue<int>(3);
			queue.Push(1);
			queue.Push(2);
			Assert.False(queue.Initiated);
			Assert.Equal(new[] { 1, 2, 0 }, queue);

			queue.Push(3);
			Assert.True(queue.Initiated);
			queue.Push(4);
			Assert.Equal(new[] { 4, 2, 3 }, queue);
		}

		[Fact]
		public void Periodogram_PeaksAtTheSeriesFrequency()
		{
			// Frequencies 0, π and 2π. For 1, -1: alpha = sqrt(2/2) * (1 * cos(λ) - 1 * cos(2λ)),
			// which is 0 at 0 and 2π and -2 at π; beta is 0 (sines of multiples of π).
			// The periodogram is (alpha² + beta²) / 2π: 0, 4 / 2π, 0.
			var result = new[] { 1.0, -1.0 }.GetPeriodicity(2, Math.PI).ToArray();

			Assert.Equal(3, result.Length);
			Assert.Equal(0, result[0], P);
			Assert.Equal(2 / Math.PI, result[1], P);
			Assert.Equal(0, result[2], P);
		}

		[Fact]
		public void Som_GroupsInputsByWinningNeuron()
		{
			var inputs = new[] { new[] { 0, 0.0 }, new[] { 0.01, 0 }, new[] { 10, 10.0 }, new[] { 10, 9.99 } };
			var som = new Som<double[]>(x => x);

			// A 2 x 2 map; its weights start inside [0, 1), so the inputs near 0 and near 10 fall to
			// different neurons.
			som.Compute(inputs, 2, 2, 1e-9, 0, 0.5);
			var groups = som.GetWinners((neuron, members) => members.ToArray()).ToArray();

			Assert.Equal(2, groups.Length);
			Assert.Contains(groups, g => g.SequenceEqual(new[] { inputs[0], inputs[1] }));
			Assert.Contains(groups, g => g.SequenceEqual(new[] { inputs[2], inputs[3] }));
		}

		[Fact]
		public void Som_ComputedAgain_TrainsTheNewNetwork()
		{
			var som = new Som<double[]>(x => x);
			som.Compute(new[] { new[] { 100.0, 100 } }, 2, 1, 1e-9, 0, 1);

			// One neuron, rate 1: the pass moves its weights, which start inside [0, 1), onto the
			// input, so the pass error lies between 8 and 10.
			som.Compute(new[] { new[] { 5.0, 5 } }, 2, 1, 1e-9, 0, 1);
			Assert.InRange(som.Epsilon, 8, 10);
		}

		[Fact]
		public void Som_WithoutInputs_SkipsTraining()
		{
			var som = new Som<double[]>(x => x);
			som.Compute(new double[0][], 2, 2, 1e-9, 0, 0.5);

			Assert.Empty(som.GetWinners((neuron, members) => neuron));
		}
	}
}
