/*
 * Checks that a Quote built from daily closes gives its last close-to-close change as Rate,
 * whether that change is not a fall as Updown, and its last close as Price, including flat and
 * single-bar series.
 */
using StockAnalysis.Core;
using StockAnalysis.Object;
using Xunit;

namespace StockAnalysis.Tests
{
	// Job 8: the object library's quote.
	public class QuoteTests
	{
		/// <summary>
		/// Builds one bar per close on days 1, 2, 3 and onward, with every price of a bar equal to
		/// its close.
		/// </summary>
		private static Quote Of(params double[] closes)
		{
			var data = new Data[closes.Length];
			for (int i = 0; i < closes.Length; i++) data[i] = Bars.Bar(i + 1, closes[i]);
			return new Quote { Name = "Test", Symbol = "T", Data = data };
		}

		[Fact]
		public void Quote_GivesTheLastRateDirectionAndPrice()
		{
			var quote = Of(90, 80, 100);

			Assert.Equal(0.25, quote.Rate, 9); // (100 - 80) / 80
			Assert.True(quote.Updown);
			Assert.Equal(100, quote.Price);
		}

		[Fact]
		public void Updown_IsFalseOnlyForAFall()
		{
			Assert.False(Of(100, 80).Updown);
			Assert.True(Of(100, 100).Updown);
		}

		[Fact]
		public void Rate_OfASingleBar_IsZero()
		{
			var quote = Of(100);

			Assert.Equal(0, quote.Rate);
			Assert.True(quote.Updown);
		}
	}
}
