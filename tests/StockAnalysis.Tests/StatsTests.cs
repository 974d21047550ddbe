using System;
using System.Linq;
using StockAnalysis.Core;
using Xunit;

namespace StockAnalysis.Tests
{
	/// <summary>
	/// Daily bars of January 2024 whose prices all equal the close.
	/// </summary>
	internal static class Bars
	{
		public static DateTime Day(int day) => new DateTime(2024, 1, day);

		public static Data Bar(int day, double close) => new Data(Day(day), close, close, close, close, 1000, close);

		public static Data[] Days(int count) => Enumerable.Range(1, count).Select(d => Bar(d, 100)).ToArray();
	}

	public class StatsTests
	{
		private const int P = 9;

		private static Signal Buy(int day, double price) => new Signal(Bars.Day(day), price, true);

		private static Signal Sell(int day, double price) => new Signal(Bars.Day(day), price, false);

		// Jobs 6 and 7: an indicator's signals become the trade statistics of the grid.
		[Fact]
		public void Create_PairsOppositeSignalsIntoTradeFigures()
		{
			var stats = new Stats(Bars.Days(7));
			// Given out of date order; Create sorts them.
			stats.Create("test", new[] { Sell(7, 145), Buy(4, 125), Sell(2, 110), Buy(1, 100) });

			// Trades: buy 100 -> sell 110: +10, +0.10, 1 day; sell 110 -> buy 125: -15,
			// 110/125 - 1 = -0.12, 2 days; buy 125 -> sell 145: +20, 145/125 - 1 = +0.16, 3 days.
			// The last sell stays open (profit 0) and is left out.
			Assert.Equal(3, stats.TradeCount);
			Assert.Equal(2.0 / 3, stats.WinRatio, P);
			Assert.Equal(2, stats.ProfitFactor, P);       // 30 / 15
			Assert.Equal(1, stats.ProfitLossRatio, P);    // (30 / 2) / (15 / 1)
			Assert.Equal(2.0 / 3, stats.ProfitabilityRule, P);
			Assert.Equal(0.13, stats.AvgProfitTrade[0], P); // (0.10 + 0.16) / 2
			Assert.Equal(2, stats.AvgProfitTrade[1], P);    // (1 + 3) / 2
			Assert.Equal(0.12, stats.AvgLossTrade[0], P);
			Assert.Equal(2, stats.AvgLossTrade[1], P);
			Assert.Equal(0.14 / 3, stats.AvgTrade[0], P);   // (0.26 - 0.12) / 3
			Assert.Equal(2, stats.AvgTrade[1], P);          // (1 + 2 + 3) / 3
			Assert.Equal(-0.12, stats.MinTrade[0], P);
			Assert.Equal(1, stats.MinTrade[1], P);
			Assert.Equal(0.16, stats.MaxTrade[0], P);
			Assert.Equal(3, stats.MaxTrade[1], P);
		}

		[Fact]
		public void Create_WinsOnly_LeavesOutTradesBelowTolerance()
		{
			var stats = new Stats(Bars.Days(3), 0.001);
			// The sell at 110 is closed by the buy at 110.0005: a loss of 0.0005, below tolerance.
			stats.Create("test", new[] { Buy(1, 100), Sell(2, 110), Buy(3, 110.0005) });

			Assert.Equal(1, stats.TradeCount);
			Assert.Equal(1, stats.WinRatio);
			Assert.Equal(10, stats.ProfitFactor, P);
			Assert.Equal(10, stats.ProfitLossRatio, P);
			Assert.Equal(0.5, stats.ProfitabilityRule, P); // 10 / (10 + 10)
			Assert.Equal(new[] { 0.1, 1 }, stats.AvgTrade.Select(v => Math.Round(v, P)));
			Assert.Equal(new[] { 0.1, 1 }, stats.AvgProfitTrade.Select(v => Math.Round(v, P)));
			Assert.Equal(new double[2], stats.AvgLossTrade);
			Assert.Equal(0.1, stats.MinTrade[0], P);
		}

		[Fact]
		public void Create_LossesOnly_FillsTheLossSide()
		{
			var stats = new Stats(Bars.Days(2));
			stats.Create("test", new[] { Buy(1, 100), Sell(2, 80) });

			Assert.Equal(1, stats.TradeCount);
			Assert.Equal(0, stats.WinRatio);
			Assert.Equal(0, stats.ProfitFactor);
			Assert.Equal(0, stats.ProfitLossRatio);
			Assert.Equal(0, stats.ProfitabilityRule);
			Assert.Equal(new[] { -0.2, 1 }, stats.AvgTrade.Select(v => Math.Round(v, P)));
			Assert.Equal(new[] { 0.2, 1 }, stats.AvgLossTrade.Select(v => Math.Round(v, P)));
			Assert.Equal(new double[2], stats.AvgProfitTrade);
		}

		[Fact]
		public void Create_WithoutSignals_ClearsEarlierFigures()
		{
			var stats = new Stats(Bars.Days(2));
			stats.Create("test", new[] { Buy(1, 100), Sell(2, 110) });
			stats.Create("test", Enumerable.Empty<Signal>());

			Assert.Equal(0, stats.TradeCount);
			Assert.Equal(0, stats.WinRatio);
			Assert.Equal(0, stats.ProfitFactor);
			Assert.Equal(new double[2], stats.AvgTrade);
		}
	}

	public class SignalTests
	{
		private const int P = 9;

		[Fact]
		public void Tick_TimeFrame_ClosesFirst_OnItsLastDay()
		{
			var buy = new Signal(Bars.Day(1), 100, true);

			// Day 5 is 4 days in: the frame of 5 days is not over, and zero limits are off.
			buy.Tick(Bars.Bar(5, 300), 5, 0, 0);
			Assert.Null(buy.CloseType);

			// Day 6 ends the frame; the profit limit (110) is reached too, but the frame comes first.
			buy.Tick(Bars.Bar(6, 120), 5, 0.1, 0);
			Assert.Equal(SignalType.Frame, buy.CloseType);
			Assert.Equal(20, buy.Profit, P);
			Assert.Equal(5, buy.TradeTime);
		}

		[Fact]
		public void Tick_Buy_ClosesAtProfitOrLossLimit()
		{
			// Limits of 0.25 and 0.5 on 100 close a buy at 125 or above, or at 50 or below.
			var win = new Signal(Bars.Day(1), 100, true);
			win.Tick(Bars.Bar(2, 124), 0, 0.25, 0.5);
			Assert.Null(win.CloseType);
			win.Tick(Bars.Bar(3, 125), 0, 0.25, 0.5);
			Assert.Equal(SignalType.ProfitLimit, win.CloseType);
			Assert.Equal(25, win.Profit, P);

			var loss = new Signal(Bars.Day(1), 100, true);
			loss.Tick(Bars.Bar(2, 50), 0, 0.25, 0.5);
			Assert.Equal(SignalType.LossLimit, loss.CloseType);
			Assert.Equal(-50, loss.Profit, P);
			Assert.Equal(-0.5, loss.ProfitPc, P);
		}

		[Fact]
		public void Tick_Sell_ClosesAtProfitOrLossLimit()
		{
			// A sell at 100 gains when the price falls: 75 is the profit limit, 150 the loss limit.
			var win = new Signal(Bars.Day(1), 100, false);
			win.Tick(Bars.Bar(2, 75), 0, 0.25, 0.5);
			Assert.Equal(SignalType.ProfitLimit, win.CloseType);
			Assert.Equal(25, win.Profit, P);
			Assert.Equal(1.0 / 3, win.ProfitPc, P); // 100 / 75 - 1

			var loss = new Signal(Bars.Day(1), 100, false);
			loss.Tick(Bars.Bar(2, 150), 0, 0.25, 0.5);
			Assert.Equal(SignalType.LossLimit, loss.CloseType);
			Assert.Equal(-50, loss.Profit, P);
			Assert.Equal(-1.0 / 3, loss.ProfitPc, P); // 100 / 150 - 1
		}

		[Fact]
		public void Process_SameType_IsRefused()
		{
			var buy = new Signal(Bars.Day(1), 100, true);

			Assert.Throws<ArgumentException>(() => buy.Process(new Signal(Bars.Day(2), 110, true)));
		}

		[Fact]
		public void ClosedTrade_IgnoresLaterSignalsAndTicks()
		{
			var buy = new Signal(Bars.Day(1), 100, true);
			buy.Process(new Signal(Bars.Day(2), 110, false));

			buy.Process(new Signal(Bars.Day(3), 90, false));
			buy.Tick(Bars.Bar(4, 10), 1, 0.01, 0.01);

			Assert.Equal(SignalType.Sell, buy.CloseType);
			Assert.Equal(10, buy.Profit, P);
			Assert.Equal(1, buy.TradeTime);
		}
	}
}
