/*
 * Computes the Money Flow Index over a rolling window of bars into series 2, beside two limit
 * series for the overbought and oversold levels. DetectSignals reads only series 2, so Execute
 * must run first; the dialog methods copy limits, period and colors to and from an MfiViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StockAnalysis.Interfaces;
using StockAnalysis.Tools;
using StockAnalysis.ViewModels.Dialogs;
using System.ComponentModel;

namespace StockAnalysis.Core.IndicatorTypes
{
	[Description("Money Flow Index")]
	public class Mfi : Indicator
	{
		private int overbought = 80;

		private int oversold = 20;

		private int period = 14;

		public Mfi(IDataSet dataSet)
			: base(dataSet, 3, "MFI")
		{
			var color = KnownColor.GetRandom().DarkerColor();
			Set(SeriesType.Line, "Limit signálu", ValuesOut.None, color);
			Set(SeriesType.Line, "Limit signálu", ValuesOut.Listed, color);
			Set(SeriesType.Line, "Perioda", ValuesOut.Listed | ValuesOut.Export);
		}

		protected override void ValuesDesc()
		{
			this.Values[1].UpdateDesc(this.overbought, this.oversold);
			this.Values[2].UpdateDesc(this.period);
		}

		protected override void SettingDesc(params object[] settings)
		{
			base.SettingDesc(this.period, this.overbought, this.oversold);
		}

		protected override IEnumerable<Signal> DetectSignals()
		{
			for (int i = 0; i < this.Data.Length; i++)
			{
				var value = this.Values[2][i];
				// Values strictly between the limits are skipped; with 20 and 80, a value of 15 or
				// exactly 20 gives a signal with true, and 85 gives one with false.
				if (value.IsNaN() || value > this.oversold && value < this.overbought) continue;

				yield return new Signal(this.Data[i].Date, this.Data[i].Close, value <= this.oversold);
			}
		}

		protected override void Execute()
		{
			this.Values[0].Clear(this.overbought);
			this.Values[1].Clear(this.oversold);
			this.Values[2].Clear();

			var positiveFlowSum = new FixedQueue<double>(this.period);
			var negativeFlowSum = new FixedQueue<double>(this.period);

			// Bar 0 serves only as the first comparison, so Data needs at least one bar.
			var previousTp = this.Data[0].TypicalPrice();

			for (int i = 1; i < this.Data.Length; i++)
			{
				var tp = this.Data[i].TypicalPrice();
				// An equal or lower typical price counts as negative flow; pushing zero into the
				// other queue keeps both windows on the same bars.
				if (previousTp < tp)
				{
					positiveFlowSum.Push(tp * this.Data[i].Volume);
					negativeFlowSum.Push(0);
				}
				else
				{
					positiveFlowSum.Push(0);
					negativeFlowSum.Push(tp * this.Data[i].Volume);
				}

				// At i = period both queues hold bars 1 to period. Positive 300 and negative 100
				// give ratio 3 and 100 - 100 / 4 = 75; a zero negative sum gives 100, and two zero
				// sums give NaN, which DetectSignals skips.
				if (i >= this.period)
				{
					this.Values[2][i] = 100.0 - 100.0 / (1.0 + positiveFlowSum.Sum() / negativeFlowSum.Sum());
				}

				previousTp = tp;
			}
		}

		protected override global::Caliburn.Micro.Screen CreateDialog()
		{
			return new MfiViewModel
			{
				LimitsColor = this.Values[1].Color,
				PeriodColor = this.Values[2].Color,
				Overbought = this.overbought,
				Oversold = this.oversold,
				Period = this.period
			};
		}

		protected override void DialogResult(global::Caliburn.Micro.Screen dialog)
		{
			var mfiDialog = (MfiViewModel)dialog;
			this.Values[0].Color = mfiDialog.LimitsColor;
			this.Values[1].Color = mfiDialog.LimitsColor;
			this.Values[2].Color = mfiDialog.PeriodColor;
			this.overbought = mfiDialog.Overbought;
			this.oversold = mfiDialog.Oversold;
			this.period = mfiDialog.Period;
		}
	}
}
