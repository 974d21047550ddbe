using StockAnalysis.Core;

namespace StockAnalysis.Interfaces
{
	public interface IDataPlot<T> : IDataSet<T>, IPlot where T : IData
	{
		/// <summary>
		/// The sampling interval of the plotted data.
		/// </summary>
		DataTick Tick { get; }
	}

	/// <summary>
	/// A data set that is drawn as a plot.
	/// </summary>
	public interface IDataPlot : IDataSet, IPlot
	{
	}
}
