/*
 * Holds a lower and an upper bound as two doubles.
 */
using System;

namespace StockAnalysis.Object {
	public class QuoteRange {

		public double Min { get; set; }
		public double Max { get; set; }
	}
}
