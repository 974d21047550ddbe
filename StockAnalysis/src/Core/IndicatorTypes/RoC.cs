/*
 * Computes the percent Rate of Change of each close against the close period bars earlier into
 * series 2, with series 0 and 1 as the lower and upper limit lines. DetectSignals, run after
 * Execute, signals each bar whose change reaches the limit in either direction.
 */
using StockAnalysis.Interfaces;
using StockAnalysis.Tools;
using StockAnalysis.ViewModels.Dialogs;
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;

namespace StockAnalysis.Core.IndicatorTypes
{
	[Description("Rate of Change")]
	public class RoC : Indicator
	{
		private double limits = 10;

		private int period = 12;

		public RoC(IDataSet dataSet)
			: base(dataSet, 3, "RoC")
		{
			var color = KnownColor.GetRandom().DarkerColor();
			Set(SeriesType.Line, "Limit signálu", ValuesOut.None, color);
			Set(SeriesType.Line, "Limit signálu", ValuesOut.Listed, color);
			Set(SeriesType.Line, "Perioda", ValuesOut.Listed | ValuesOut.Export);
		}

		protected override void ValuesDesc()
		{
			this.Values[1].UpdateDesc(this.limits + " %");
			this.Values[2].UpdateDesc(this.period);
		}

		protected override void SettingDesc(params object[] settings)
		{
			base.SettingDesc(this.limits + "%", this.period);
		}

		protected override IEnumerable<Signal> DetectSignals()
		{
			for (int i = 0; i < this.Data.Length; i++)
			{
				var value = this.Values[2][i];
				// With limits 10, a change of -12 gives a signal with true, exactly 10 gives one
				// with false, and 9.9 gives none.
				if (value.IsNaN() || Math.Abs(value) < this.limits) continue;

				yield return new Signal(this.Data[i].Date, this.Data[i].Close, value < 0);
			}
		}

		protected override void Execute()
		{
			this.Values[0].Clear(-this.limits);
			this.Values[1].Clear(this.limits);
			this.Values[2].Clear();
			for (int i = 0; i < this.Data.Length; i++)
			{
				// The first value is at bar period; with period 12, a close of 110 against 100
				// twelve bars earlier gives (110 - 100) / 100 * 100 = 10.
				if (i >= this.period)
				{
					var offsetClose = this.Data[i - this.period].Close;
					this.Values[2][i] = (this.Data[i].Close - offsetClose) / offsetClose * 100;
				}
			}
		}

		protected override global::Caliburn.Micro.Screen CreateDialog()
		{
			return new RoCViewModel
			{
				LimitsColor = this.Values[1].Color,
				PeriodColor = this.Values[2].Color,
				Limits = this.limits,
				Period = this.period
			};
		}

		protected override void DialogResult(global::Caliburn.Micro.Screen dialog)
		{
			var rocDialog = (RoCViewModel)dialog;
			this.Values[0].Color = rocDialog.LimitsColor;
			this.Values[1].Color = rocDialog.LimitsColor;
			this.Values[2].Color = rocDialog.PeriodColor;
			this.limits = rocDialog.Limits;
			this.period = rocDialog.Period;
		}
	}
}
