/*
 * Closed forms of the generic EnumConverter for four enum types, so each can be used as a
 * non-generic class.
 */
using StockAnalysis.Core;
using StockAnalysis.Helper;

namespace StockAnalysis.ViewModels
{
	public class TickEnumConverter : EnumConverter<DataTick>
	{ }

	public class MarketTypeEnumConverter : EnumConverter<MarketType>
	{ }

	public class DataSourceEnumConverter : EnumConverter<DataSource>
	{ }

	public class SeriesTypeEnumConverter : EnumConverter<SeriesType>
	{ }
}
