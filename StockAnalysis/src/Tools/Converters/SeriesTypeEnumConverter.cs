/*
 * Shows SeriesType enum values as description text through EnumDescConverter.
 */
using StockAnalysis.Core;

namespace StockAnalysis.Tools.Converters
{
	public class SeriesTypeEnumConverter : EnumDescConverter<SeriesType> {}
}
