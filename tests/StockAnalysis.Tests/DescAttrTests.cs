using System;
using StockAnalysis.Core;
using StockAnalysis.Core.IndicatorTypes;
using StockAnalysis.Helper;
using StockAnalysis.Tools;
using Xunit;

namespace StockAnalysis.Tests
{
	// Jobs 3 to 7: the enum and class descriptions that the views list, select and export.
	public class DescAttrTests
	{
		// Job 3: the tick choice of the search view.
		[Fact]
		public void Ticks_AreListedAndSelectedByDescription()
		{
			Assert.Equal(new[] { "Den", "Týden", "Měsíc" }, DescAttr.FromFieldsNameOf<DataTick>());
			Assert.Equal(DataTick.Week, "Týden".FindField<DataTick>());
			Assert.Equal("Měsíc", DataTick.Month.FromFieldName());
		}

		// Job 6: an indicator is named by its class description. (Listing and finding the
		// registered types reads every type of the program, which Mono cannot load here.)
		[Fact]
		public void IndicatorName_IsTheClassDescription()
		{
			Assert.Equal("Shlukování významných period", DescAttr.FromType(typeof(Clustering)));
		}

		[Fact]
		public void MissingDescriptions_AreRefused()
		{
			Assert.Throws<ArgumentException>(() => "Rok".FindField<DataTick>());
			Assert.Throws<ArgumentException>(() => ValuesOut.Listed.FromFieldName());
			Assert.Throws<ArgumentException>(() => DescAttr.FromType(typeof(Data)));
		}

		// The older EnumEx helper (its converters) maps both ways and refuses the same way.
		[Fact]
		public void EnumEx_MapsDescriptionsBothWays_AndRefuses()
		{
			Assert.Equal(SeriesType.Candle, EnumEx.GetByDesc<SeriesType>("Svíčkový"));
			Assert.Equal("ETF", EnumEx.GetDesc(MarketType.Etf));
			Assert.Equal(new[] { "Den", "Týden", "Měsíc" }, EnumEx.GetDescs<DataTick>());
			Assert.Throws<ArgumentException>(() => EnumEx.GetByDesc<SeriesType>("Rok"));
			Assert.Throws<InvalidOperationException>(() => EnumEx.GetDescs<int>());
		}
	}
}
