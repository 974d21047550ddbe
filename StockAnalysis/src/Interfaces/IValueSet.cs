/*
 * A plain array of values paired with the series type used to show them.
 */
using StockAnalysis.Core;

namespace StockAnalysis.Interfaces
{
	public interface IValueSet
	{
		double[] Values { get; }
		SeriesType SeriesType { get; }
	}
}
