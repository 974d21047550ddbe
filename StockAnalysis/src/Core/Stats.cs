/*
 * Backtests buy and sell signals against a price series and derives trade statistics. Create sorts
 * the signals by date, and ResolveSignals walks the bars in order. On each bar it queues the
 * signals dated that day, lets a signal close the open opposite queue, and ticks every open signal
 * with the time frame and limits. Compute then folds signal profits into counts, ratios and
 * [percent, time] pairs. ShowDialog edits the limits and calls Update, which resets all trades
 * before resolving again. Create must run before Update, because Signals is null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using StockAnalysis.Caliburn;
using StockAnalysis.ViewModels.Dialogs;

namespace StockAnalysis.Core
{
	public class Stats
	{
		private readonly Queue<Signal> sellSig, buySig;
		private readonly double tolerance;
		private readonly Data[] data;

		private double profitLimitPc, lossLimitPc;
		private int timeFrame;

		#region API

		public Stats(Data[] data, double diffTolerance = 0.001)
		{
			sellSig = new Queue<Signal>();
			buySig = new Queue<Signal>();
			tolerance = diffTolerance;

			this.data = data;
		}

		public string SourceName { get; private set; }
		public int TradeCount { get; private set; }
		public double WinRatio { get; private set; }
		public double ProfitLossRatio { get; private set; }
		public double ProfitFactor { get; private set; }
		public double[] AvgTrade { get; private set; }
		public double[] AvgProfitTrade { get; private set; }
		public double[] AvgLossTrade { get; private set; }
		public double[] MaxTrade { get; private set; }
		public double[] MinTrade { get; private set; }
		public double ProfitabilityRule { get; private set; }
		public List<Signal> Signals { get; private set; }

		public bool ShowDialog()
		{
			var vm = new StatsViewModel
			{
				ProfitLimit = profitLimitPc * 100,
				LossLimit = lossLimitPc * 100,
				TimeFrame = timeFrame,
				Parent = IoC.Get<IShell>(),
				DisplayName = "Signály"
			};

			bool? result = CaliburnExt.WindowManager.ShowDialog(vm);
			// A null dialog result is treated as confirmation; only an explicit false cancels.
			if(result != null && !result.Value) return false;

			profitLimitPc = vm.ProfitLimit * 0.01;
			lossLimitPc = vm.LossLimit * 0.01;
			timeFrame = vm.TimeFrame;

			Update();
			return true;
		}

		public void Create(string sourceName, IEnumerable<Signal> signals)
		{
			Signals = signals.OrderBy(s => s.Date).ToList();
			SourceName = sourceName;

			if(Signals.Any())
				ResolveSignals();
			else
				Clear();
		}

		public void Update()
		{
			Signals.ForEach(s => s.ResetTrade());

			if(Signals.Any())
				ResolveSignals();
			else
				Clear();
		}

		private void ResolveSignals()
		{
			// One enumerator advances alongside the bars, which relies on both being in date
			// order. A signal whose date matches no bar halts the enumerator, so that signal and
			// every later one stay unresolved.
			var enu = Signals.Where(s => s != null).GetEnumerator();
			bool lastSignal = !enu.MoveNext();

			sellSig.Clear();
			buySig.Clear();

			foreach(Data d in data)
			{
				for(; !lastSignal && enu.Current.Date.Equals(d.Date); lastSignal = !enu.MoveNext())
				{
					ResolveSignal(enu.Current);
				}

				foreach(Signal s in sellSig)
					s.Tick(d, timeFrame, profitLimitPc, lossLimitPc);

				foreach(Signal b in buySig)
					b.Tick(d, timeFrame, profitLimitPc, lossLimitPc);
			}

			Compute();
		}

		/// <summary>
		/// Queues the signal on its own side, then hands it to each open signal of the opposite
		/// side through Process and empties that side. A new signal therefore ends every open
		/// opposite trade.
		/// </summary>
		private void ResolveSignal(Signal signal)
		{
			Queue<Signal> other;

			switch(signal.Type)
			{
				case SignalType.Buy:
					buySig.Enqueue(signal);
					other = sellSig;
					break;

				case SignalType.Sell:
					sellSig.Enqueue(signal);
					other = buySig;
					break;

				default:
					throw new ArgumentException("Typ signálu nelze vyhodnotit", "signal");
			}

			foreach(Signal s in other)
				s.Process(signal);

			other.Clear();
		}

		private void Compute()
		{
			// Each array is [ProfitPc, TradeTime], seeded with the extremes so the first counted
			// trade replaces them.
			MaxTrade = new [] {double.MinValue, double.MinValue};
			MinTrade = new [] {double.MaxValue, double.MaxValue};
			double totalProfitP = 0, totalLossP = 0, totalProfitPc = 0, totalLossPc = 0;
			int timeP = 0, timeL = 0;
			int tradesP = 0, tradesL = 0;

			foreach(Signal s in Signals)
			{
				// A trade whose absolute profit is below tolerance counts as flat and is left out
				// of every total and of Min/Max.
				if(Math.Abs(s.Profit) < tolerance) continue;

				if(s.Profit > 0)
				{
					totalProfitP += s.Profit;
					totalProfitPc += s.ProfitPc;
					timeP += s.TradeTime;
					tradesP++;
				}
				else
				{
					totalLossP += Math.Abs(s.Profit);
					totalLossPc += Math.Abs(s.ProfitPc);
					timeL += s.TradeTime;
					tradesL++;
				}

				MinTrade = new [] {Math.Min(s.ProfitPc, MinTrade[0]), Math.Min(s.TradeTime, MinTrade[1])};
				MaxTrade = new [] {Math.Max(s.ProfitPc, MaxTrade[0]), Math.Max(s.TradeTime, MaxTrade[1])};
			}

			if(tradesL == 0)
			{
				SingleSided(true, tradesP, totalProfitP, totalProfitPc, timeP);
				return;
			}

			if(tradesP == 0)
			{
				SingleSided(false, tradesL, totalLossP, totalLossPc, timeL);
				return;
			}

			TradeCount = tradesP + tradesL;
			WinRatio = ((double)tradesP) / TradeCount;
			// Average win over average loss. For example, wins totalling 30 over 3 trades and
			// losses totalling 20 over 4 trades give 10/5 = 2.
			ProfitLossRatio = totalProfitP / tradesP / (totalLossP / tradesL);
			ProfitFactor = totalProfitP / totalLossP;
			AvgProfitTrade = new[] {totalProfitPc / tradesP, ((double)timeP) / tradesP};
			AvgLossTrade = new[] {totalLossPc / tradesL, ((double)timeL) / tradesL};
			AvgTrade = new[] {(totalProfitPc - totalLossPc) / TradeCount, ((double)(timeP + timeL)) / TradeCount};
			// With ProfitFactor 1.5 and ProfitLossRatio 2, this gives 1.5/3.5 ≈ 0.43.
			ProfitabilityRule = ProfitFactor / (ProfitFactor + ProfitLossRatio);
		}

		/// <summary>
		/// Fills the statistics when every counted trade has the same sign. win chooses which side
		/// receives the totals, and the other side's averages stay zero.
		/// </summary>
		private void SingleSided(bool win, int count, double total, double percent, int time)
		{
			TradeCount = count;
			WinRatio = win ? 1 : 0;
			ProfitLossRatio = win ? total/count : 0;
			ProfitFactor = win ? total : 0;
			AvgTrade = new[] {(win ? 1 : -1) * percent/count, ((double)time)/count};
			AvgProfitTrade = win ? new[] {percent/count, ((double) time)/count} : new double[2];
			AvgLossTrade = win ? new double[2] : new[] {percent/count, ((double) time)/count};
			ProfitabilityRule = win ? ProfitFactor / (ProfitFactor + ProfitLossRatio) : 0;
		}

		private void Clear()
		{
			TradeCount = 0;
			WinRatio = ProfitLossRatio = ProfitFactor = ProfitabilityRule = 0;
			// All five properties receive the same zeroed array instance.
			AvgTrade = MaxTrade = MinTrade = AvgProfitTrade = AvgLossTrade = new double[2];
		}

		#endregion
	}
}
