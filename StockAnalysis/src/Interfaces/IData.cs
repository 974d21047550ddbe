/*
 * Read-only values of one price record: its date, open, high, low, close, volume and adjusted
 * close.
 */
using System;

namespace StockAnalysis.Interfaces
{
	public interface IData
	{
		DateTime Date { get; }
		double Open { get; }
		double High { get; }
		double Low { get; }
		double Close { get; }
		double Volume { get; }
		double AdjClose { get; }
	}
}
