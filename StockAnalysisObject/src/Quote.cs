/*
 * Derives the latest close, its fractional change from the prior close, and whether it rose or
 * held, from the quote's data series, computing each on first read and caching it in a nullable
 * field.
 */
using System;
using System.Linq;
using QuoteData = StockAnalysis.Core.Data;

namespace StockAnalysis.Object {
	public class Quote {

		public string Name { get; set; }
		public string Symbol { get; set; }

		public System.Collections.Generic.IEnumerable<QuoteData> Data { get; set; }

		private double? rate = null;
		public double Rate {
			get {
				if (!this.rate.HasValue && this.Data != null) {
					var latest = this.Data.LastOrDefault();
					// Skipping all but the last two entries picks the second-to-last one; with a
					// single entry it picks that same entry, so the change is zero.
					var previous = this.Data.Skip(this.Data.Count() - 2).Take(1).FirstOrDefault();
					if (latest != null && previous != null) {
						// For closes of 100 then 110, this gives 0.1.
						this.rate = (latest.Close - previous.Close) / previous.Close;
					}
				}
				return this.rate.GetValueOrDefault();
			}
		}

		private bool? updown = null;
		public bool Updown {
			get {
				if (!this.updown.HasValue && this.Data != null) {
					var latest = this.Data.LastOrDefault();
					var previous = this.Data.Skip(this.Data.Count() - 2).Take(1).FirstOrDefault();
					if (latest != null && previous != null) {
						this.updown = latest.Close >= previous.Close;
					}
				}
				return this.updown.GetValueOrDefault();
			}
		}

		private double? price = null;
		public double Price {
			get {
				if (!this.price.HasValue && this.Data != null) {
					var latest = this.Data.LastOrDefault();
					this.price = latest?.Close;
				}
				return this.price.GetValueOrDefault();
			}
		}
	}
}
