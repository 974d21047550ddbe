/*
 * Prints a sample quote's name and symbol, then the Rate, Updown and Price that Quote gives for
 * its three bars.
 */
using System;
using System.Globalization;
using StockAnalysis.Core;

namespace StockAnalysis.Object.Example {
	/// <summary>
	/// Builds a quote over three daily bars and prints its last rate, direction and price.
	/// </summary>
	public static class Program {
		public static void Main() {
			var quote = new Quote {
				Name = "Příklad a.s.",
				Symbol = "PRIK",
				Data = new[] {
					new Data(new DateTime(2024, 3, 4), 100.0, 104.0, 99.0, 102.0, 1500, 101.0),
					new Data(new DateTime(2024, 3, 5), 102.0, 106.0, 101.0, 105.0, 1800, 104.0),
					new Data(new DateTime(2024, 3, 6), 105.0, 110.0, 104.0, 108.15, 2100, 107.0)
				}
			};

			// Invariant culture fixes the format: P2 multiplies by 100 with two decimals and a
			// percent sign, and F2 gives two decimals after a dot.
			var culture = CultureInfo.InvariantCulture;
			Console.WriteLine("{0} ({1})", quote.Name, quote.Symbol);
			Console.WriteLine("Rate:   {0}", quote.Rate.ToString("P2", culture));
			Console.WriteLine("Updown: {0}", quote.Updown ? "up" : "down");
			Console.WriteLine("Price:  {0}", quote.Price.ToString("F2", culture));
		}
	}
}
