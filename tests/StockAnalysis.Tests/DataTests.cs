/*
 * Checks that Data's adjusted-close switch rescales a bar's prices and data source and restores
 * them, and that Data.Comparer drops equal bars.
 */
using System.Linq;
using StockAnalysis.Core;
using Xunit;

namespace StockAnalysis.Tests
{
	public class DataTests
	{
		// Job 5: the chart's data source and the adjusted close switch.
		[Fact]
		public void ChangeClose_ScalesPricesToTheAdjustedClose_AndTheDataSourceFollows()
		{
			// Adjusted close 5.5 on a close of 11 halves every price.
			var bar = new Data(Bars.Day(1), 10, 12, 8, 11, 100, 5.5);
			var set = new[] { bar };
			Data.SetDataSource(set, d => d.High);
			Assert.Equal(12, bar.DataSource);

			Data.ChangeClose(set, true);
			Assert.True(bar.AdjClose);
			Assert.Equal(new[] { 5, 6, 4, 5.5 }, new[] { bar.Open, bar.High, bar.Low, bar.Close });
			// The data source is scaled with the prices: 12 * 0.5 = 6.
			Assert.Equal(6, bar.DataSource);

			Data.ChangeClose(set, false);
			Assert.False(bar.AdjClose);
			Assert.Equal(new[] { 10, 12, 8, 11.0 }, new[] { bar.Open, bar.High, bar.Low, bar.Close });
		}

		[Fact]
		public void Comparer_KeepsOneBarPerDate()
		{
			var bars = new[] { Bars.Bar(1, 10), Bars.Bar(2, 20), Bars.Bar(1, 30) };

			// Distinct keeps the first of equal bars, so bars[2] goes though its second value
			// differs from bars[0]'s.
			var kept = bars.Distinct(new Data.Comparer()).ToArray();

			Assert.Equal(new[] { bars[0], bars[1] }, kept);
		}
	}
}
