/*
 * A list of IData items, a selector giving each item's Y value, and the series type.
 */
using StockAnalysis.Core;
using System;
using System.Collections.Generic;

namespace StockAnalysis.Interfaces
{
	public interface IDataSet<T> where T : IData
	{
		IList<T> Data { get; }
		Func<T, double> MapY { get; }
		SeriesType SeriesType { get; }
	}
}
