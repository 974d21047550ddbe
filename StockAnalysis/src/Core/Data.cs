/*
 * Holds one dated price bar with both raw and close-adjusted OHLC values. ChangeClose flips which
 * set the price properties return, across a whole collection of bars. SetDataSource gives every
 * bar a mapping that projects it to the single value exposed as DataSource. DataSource invokes
 * that mapping directly, so it must be set before DataSource is read.
 */
using System;
using System.Collections.Generic;

namespace StockAnalysis.Core
{
	public class Data
	{
		private class Ohlc
		{
			public Ohlc(double open, double high, double low, double close)
			{
				Open = open;
				High = high;
				Low = low;
				Close = close;
			}

			public double Open { get; private set; }
			public double High { get; private set; }
			public double Low { get; private set; }
			public double Close { get; private set; }

			/// <summary>
			/// Scales open, high and low by adjClose/Close so the bar keeps its shape. For example,
			/// close 50 with adjClose 25 gives a multiplier of 0.5, so a high of 60 becomes 30. A
			/// zero Close makes the multiplier infinite or NaN.
			/// </summary>
			public Ohlc Adjust(double adjClose)
			{
				double multi = adjClose/Close;
				return new Ohlc(Open * multi, High * multi, Low * multi, adjClose);
			}
		}

		private readonly Ohlc original, adjusted;
		private Func<Data, double> map;
		private Ohlc active;

		public Data(DateTime date, double open, double high, double low, double close, double volume, double adjClose)
		{
			original = new Ohlc(open, high, low, close);
			adjusted = original.Adjust(adjClose);

			Date = date;
			Volume = volume;

			active = original;
		}

		#region API

		public DateTime Date { get; private set; }
		public double Volume { get; private set; }

		public bool Hollow
		{
			get { return Close > Open; }
		}

		public bool AdjClose
		{
			// Ohlc does not override Equals, so this is a reference check that is true only after
			// ChangeClose selected the adjusted set.
			get { return adjusted.Equals(active); }
		}

		public double Open
		{
			get { return active.Open; }
		}

		public double High
		{
			get { return active.High; }
		}

		public double Low
		{
			get { return active.Low; }
		}

		public double Close
		{
			get { return active.Close; }
		}

		public double DataSource
		{
			get { return map(this); }
		}

		/// <summary>
		/// Treats bars with the same Date as equal, whatever their prices.
		/// </summary>
		public class Comparer : IEqualityComparer<Data>
		{
			public bool Equals(Data d1, Data d2)
			{
				return d1.Date.Equals(d2.Date);
			}

			public int GetHashCode(Data data)
			{
				return data.Date.GetHashCode();
			}
		}

		#endregion

		public static void SetDataSource(IEnumerable<Data> dataSet, Func<Data, double> mapping)
		{
			foreach(Data d in dataSet)
				d.map = mapping;
		}

		public static void ChangeClose(IEnumerable<Data> dataSet, bool adjClose)
		{
			foreach(Data d in dataSet)
				d.active = adjClose ? d.adjusted : d.original;
		}
	}
}
