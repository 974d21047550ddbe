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
}
