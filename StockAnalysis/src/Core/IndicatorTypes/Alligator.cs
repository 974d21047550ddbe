/*
 * Computes the Alligator indicator: three smoothed moving averages of each bar's median price
 * (jaws, teeth, lips), each drawn a set number of bars ahead, plus a Commodity Channel Index
 * series and two limit lines. Execute fills the six series from Data, and DetectSignals then reads
 * the lips, teeth, jaws and CCI series, so it relies on Execute having run with the current
 * settings. CreateDialog copies periods, shifts, limit and colors into an AlligatorViewModel, and
 * DialogResult copies the edited values back.
 */
using StockAnalysis.Interfaces;
using StockAnalysis.Tools;
using StockAnalysis.ViewModels.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace StockAnalysis.Core.IndicatorTypes
{
	[Description("Aligátor Indikátor")]
	public class Alligator : Indicator
	{
		/// <summary>
		/// With the defaults the lines nest: lips (5, shift 3) is faster and drawn closer than
		/// teeth (8, shift 5), which is faster and closer than jaws (13, shift 8).
		/// </summary>
		private int jaws = 13;

		private int jawsShift = 8;

		private int teeth = 8;

		private int teethShift = 5;

        private int lips = 5;

		private int lipsShift = 3;

        /// <summary>
        /// Length of the typical-price window for CCI, and so the size of the queue built in
        /// Execute.
        /// </summary>
        private int cci = 20;

        /// <summary>
        /// CCI at or below minus this value arms a bullish count in DetectSignals, and CCI at or
        /// above it arms a bearish one.
        /// </summary>
        private int cciLimit = 100;

		public Alligator(IDataSet dataSet)
			: base(dataSet, 6, "Aligátor")
		{
			// One color is shared by both limit lines so the upper and lower bounds are drawn
			// alike.
			var color = KnownColor.GetRandom().DarkerColor();
            Set(SeriesType.Line, "Čelisti", ValuesOut.Listed | ValuesOut.Export | ValuesOut.MainPlot);
			Set(SeriesType.Line, "Zuby", ValuesOut.Listed | ValuesOut.Export | ValuesOut.MainPlot);
			Set(SeriesType.Line, "Tlama", ValuesOut.Listed | ValuesOut.Export | ValuesOut.MainPlot);
            // Series 3 and 4 are the two CCI limit lines, and only the first of them is listed.
            Set(SeriesType.Line, "CCI limit", ValuesOut.Listed, color);
            Set(SeriesType.Line, "CCI limit", ValuesOut.None, color);
            // Series 5 holds the CCI values that DetectSignals reads by this index.
            Set(SeriesType.Line, "CCI perioda", ValuesOut.Listed | ValuesOut.Export);
		}

		protected override void ValuesDesc()
		{
			this.Values[0].UpdateDesc(this.jaws, this.jawsShift);
			this.Values[1].UpdateDesc(this.teeth, this.teethShift);
            this.Values[2].UpdateDesc(this.lips, this.lipsShift);
			this.Values[3].UpdateDesc(this.cciLimit);
            this.Values[5].UpdateDesc(this.cci);
		}

		protected override void SettingDesc(params object[] settings)
		{
			base.SettingDesc(this.jaws, this.lips, this.teeth);
		}

		protected override IEnumerable<Signal> DetectSignals()
		{
			// Counter moves to 1 on oversold CCI or -1 on overbought CCI, then gains one per
			// upward cross of lips over teeth or jaws and loses one per downward cross. A signal
			// fires once it reaches plus or minus 3 (two crosses on one bar can step past it),
			// after which it restarts at 0.
			var previousAttention = 0;
			for (int i = 1; i < this.Data.Length; i++)
			{
				// Bars are skipped until the previous bar has both jaws and CCI; with the defaults
				// jaws first appear at bar 21 (13 plus shift 8), after lips and teeth.
				if (this.Values[0][i - 1].IsNaN() || this.Values[5][i - 1].IsNaN()) continue;

                // Arming happens only from zero, and crosses below are counted whether or not the
                // counter was armed. Example with limit 100: CCI at -130 sets the counter to 1,
                // and lips crossing above teeth and then above jaws brings it to 3, so a bullish
                // signal fires at that bar's close.
                if (this.Values[5][i] <= -this.cciLimit && previousAttention == 0)
                    previousAttention = Math.Max(1, previousAttention);
                else if (this.Values[5][i] >= this.cciLimit && previousAttention == 0)
                    previousAttention = Math.Min(-1, previousAttention);

                // A cross needs lips strictly below on the previous bar and strictly above on this
                // one, so merely touching does not count.
                if (this.Values[2][i - 1] < this.Values[1][i - 1] && this.Values[2][i] > this.Values[1][i]) // PRŮSEČÍK ZUBŮ
				{
					previousAttention++;
				}

				if (this.Values[2][i - 1] < this.Values[0][i - 1] && this.Values[2][i] > this.Values[0][i]) // PRŮSEČÍK ČELISTÍ
				{
					previousAttention++;
				}

				if (this.Values[2][i - 1] > this.Values[1][i - 1] && this.Values[2][i] < this.Values[1][i]) // PRŮSEČÍK ZUBŮ
				{
					previousAttention--;
				}
				if (this.Values[2][i - 1] > this.Values[0][i - 1] && this.Values[2][i] < this.Values[0][i]) // PRŮSEČÍK ČELISTÍ
				{
					previousAttention--;
				}

                if (previousAttention >= 3) // TRIGGER SE PROBUDIL BÝČÍ SMĚREM
                {
                    yield return new Signal(this.Data[i].Date, this.Data[i].Close, true);
                    previousAttention = 0;
                }
                else if (previousAttention <= -3) // TRIGGER SE PROBUDIL MEDVĚDÍ SMĚREM
                {
                    yield return new Signal(this.Data[i].Date, this.Data[i].Close, false);
                    previousAttention = 0;
                }
			}
		}

		protected override void Execute()
		{
			// Queue slots start at default zero, so any CCI read before cci pushes would average
			// in those zeros.
			var cciQueue = new FixedQueue<double>(this.cci);
			// Each line's smoothing is seeded with the simple average of median price over its
			// first period bars, the window before smoothing starts at bar index period.
			var previous = new double[]
			{
				this.Data.Sma(IndExt.MedianPrice, this.jaws),
				this.Data.Sma(IndExt.MedianPrice, this.teeth),
				this.Data.Sma(IndExt.MedianPrice, this.lips)
			};

			this.Values[0].Clear();
			this.Values[1].Clear();
			this.Values[2].Clear();
            this.Values[5].Clear();
			this.Values[3].Clear(this.cciLimit);
			this.Values[4].Clear(-this.cciLimit);

			for (int i = 0; i < this.Data.Length; i++)
			{
                // Every bar is pushed so the window stays current, but CCI is stored only from bar
                // cci on; with cci 20 the first stored value is at bar 20.
                if (i < this.cci)
                    cciQueue.Cci(this.Data[i]);
                else
                    this.Values[5][i] = cciQueue.Cci(this.Data[i]);

				var median = this.Data[i].MedianPrice();
				// Each line is smoothed from bar period on and written shift bars ahead, only
				// while that target is inside the data. Example with 100 bars, lips 5 and shift 3:
				// bars 5 to 96 fill lips indices 8 to 99. Teeth and jaws update only inside the
				// lips branch, whose test the default settings meet whenever theirs is met.
				if (i >= this.lips && i + this.lipsShift < this.Data.Length)
				{
					// With previous 10, median 14 and period 5, Smma gives (40 + 14) / 5 = 10.8,
					// which becomes the next previous.
					this.Values[2][i + this.lipsShift] = previous[2] = IndExt.Smma(median, this.lips, previous[2]);

					if (i >= this.teeth && i + this.teethShift < this.Data.Length)
					{
						this.Values[1][i + this.teethShift] = previous[1] = IndExt.Smma(median, this.teeth, previous[1]);

						if (i >= this.jaws && i + this.jawsShift < this.Data.Length)
						{
							this.Values[0][i + this.jawsShift] = previous[0] = IndExt.Smma(median, this.jaws, previous[0]);
						}
					}
				}
			}
		}

		protected override global::Caliburn.Micro.Screen CreateDialog()
		{
			return new AlligatorViewModel
			{
				Jaws = this.jaws,
				Teeth = this.teeth,
				Lips = this.lips,
				JawsShift = this.jawsShift,
				TeethShift = this.teethShift,
				LipsShift = this.lipsShift,
                Cci = this.cci,
                CciLimit = this.cciLimit,
				JawsColor = this.Values[0].Color,
				TeethColor = this.Values[1].Color,
				LipsColor = this.Values[2].Color,
                CciLimitColor = this.Values[3].Color,
                CciColor = this.Values[5].Color
			};
		}

		protected override void DialogResult(global::Caliburn.Micro.Screen config)
		{
			// The config must be an AlligatorViewModel like the one CreateDialog builds, or the
			// cast throws.
			var dialog = (AlligatorViewModel)config;
			this.jaws = dialog.Jaws;
			this.teeth = dialog.Teeth;
			this.lips = dialog.Lips;
			this.jawsShift = dialog.JawsShift;
			this.teethShift = dialog.TeethShift;
			this.lipsShift = dialog.LipsShift;
            this.cci = dialog.Cci;
            this.cciLimit = dialog.CciLimit;
			this.Values[0].Color = dialog.JawsColor;
			this.Values[1].Color = dialog.TeethColor;
            this.Values[2].Color = dialog.LipsColor;
			this.Values[3].Color = dialog.CciLimitColor;
			// Both limit lines take the one limit color, matching how the constructor shares it.
			this.Values[4].Color = dialog.CciLimitColor;
            this.Values[5].Color = dialog.CciColor;
		}
	}
}
