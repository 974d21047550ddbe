/*
 * Scores each bar by how unusual its current run of same-kind candles is, using a Poisson model
 * fitted over the last period bars, and raises a signal when that score reaches the probability
 * limit. Execute fills a flat limit line and the score series, and keeps per-bar Poisson values
 * for k = 1..10 that CustomExportValues writes out, so export needs Execute to have run first.
 * DetectSignals reads the score series, and the dialog methods copy probability, period and the
 * two colors to and from CandlesViewModel.
 */
using Caliburn.Micro;
using StockAnalysis.Interfaces;
using StockAnalysis.Tools;
using StockAnalysis.ViewModels.Dialogs;
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace StockAnalysis.Core.IndicatorTypes
{
    [Description("Pravděpodobnost svíčkových grafů")]
    public class Candles : Indicator
    {
        /// <summary>
        /// Signal threshold in percent, drawn as the flat first series and compared with the score
        /// in DetectSignals.
        /// </summary>
        private double probability = 99;
        /// <summary>
        /// Number of bars in the window, and also the divisor for lambda in Propability.
        /// </summary>
        private int period = 30;
        private IEnumerable<double>[] export;

        public Candles(IDataSet parent) : base(parent, 2, "PSG")
        {
            Set(SeriesType.Line, "Limit signálu", ValuesOut.Listed, null, -1);
            Set(SeriesType.Line, "Perioda", ValuesOut.Listed | ValuesOut.Export);
        }

        public override IEnumerable<IEnumerable<string>> CustomExportValues()
        {
            for (int i = 0; i < Data.Length; i++)
            {
                // Bars before the window fills have no export entry, so only the candle kind is
                // written for them; other bars get ten values with six decimals.
                yield return new[] { Data[i].Hollow ? "Prázdná" : "Plná" }
                .Concat(export[i] == null ? new string[0] : export[i].Select(v => v.ToString("#.000000")));
            }
        }

        public override IEnumerable<string> CustomExportHeaders()
        {
            yield return "Druh svíčky";
            // Ten columns, matching k = 1..10 in Execute.
            for (int i = 0; i < 10; i++)
            {
                yield return "Svíčka " + (i + 1);
            }
        }

        protected override void ValuesDesc()
        {
            Values[0].UpdateDesc(probability + " %");
            Values[1].UpdateDesc(period);
        }

        protected override void SettingDesc(params object[] settings)
        {
            base.SettingDesc(probability + "%", period);
        }

        protected override IEnumerable<Signal> DetectSignals()
        {
            for (int i = 0; i < Data.Length; i++)
            {
                // NaN marks bars before the window fills. A hollow bar at the limit gives a sell,
                // and a filled bar gives a buy.
                if (!Values[1][i].IsNaN() && Values[1][i] >= probability)
                {
                    if (Data[i].Hollow)
                    {
                        yield return new Signal(Data[i].Date, Data[i].Close, false);
                    }
                    else
                    {
                        yield return new Signal(Data[i].Date, Data[i].Close, true);
                    }
                }
            }
        }

        protected override void Execute()
        {
            export = new IEnumerable<double>[Data.Length];
            var queue = new FixedQueue<bool>(period);
            Values[0].Clear(probability);
            Values[1].Clear(double.NaN);
            for (int i = 0; i < Data.Length; i++)
            {
                queue.Push(Data[i].Hollow);
                if (queue.Initiated)
                {
                    // Counts how many bars ending at i share its hollow state, capped at period.
                    // For example, hollow, hollow, then filled going back gives runLength = 2.
                    int runLength;
                    for (runLength = 0; runLength < period; runLength++)
                    {
                        if (Data[i].Hollow != Data[i - runLength].Hollow)
                        {
                            break;
                        }
                    }

                    // Maps a run length to how often it occurs. Each bar of the other kind closes
                    // the run of matching bars before it and records that run's length, including
                    // 0 for back-to-back opposite bars. A run still open at the end of the queue
                    // is not recorded.
                    var rate = new Dictionary<int, int>();
                    int count = 0;
                    foreach (var point in queue)
                    {
                        if (Data[i].Hollow != point)
                        {
                            if (rate.ContainsKey(count))
                            {
                                rate[count]++;
                            }
                            else
                            {
                                rate.Add(count, 1);
                            }
                            count = 0;
                        }
                        else
                        {
                            count++;
                        }
                    }

                    // The score is the chance, in percent, that the current run length does not
                    // occur under the Poisson model, so rarer runs score higher.
                    Values[1][i] = 100 - Propability(rate, runLength);
                    // This is a deferred query, evaluated only when exported, and it reads the
                    // period field at that time.
                    export[i] = Enumerable.Range(1, 10).Select(v => Propability(rate, v));
                }
            }
        }

        protected override Screen CreateDialog()
        {
            return new CandlesViewModel
            {
                Probability = probability,
                Period = period,
                LimitColor = Values[0].Color,
                ProbabilityColor = Values[1].Color
            };
        }

        protected override void DialogResult(Screen config)
        {
            CandlesViewModel model = (CandlesViewModel)config;
            probability = model.Probability;
            period = model.Period;
            Values[0].Color = model.LimitColor;
            Values[1].Color = model.ProbabilityColor;
        }

        private double Propability(Dictionary<int, int> rate, int k)
        {
            // Computes k! as a double; k = 0 gives 1.
            var mfact = Enumerable.Range(1, k).Aggregate(1.0, (f, s) => f * s);
            // Lambda is the number of matching bars in finished runs per window bar. With period
            // 30 and rate {2:3, 1:4}, lambda is 10/30 = 0.333, and k = 1 gives 0.333 · e^-0.333 ·
            // 100 ≈ 23.9, so the score is about 76.1.
            var lambda = (double)rate.Sum(s => s.Key * s.Value) / period;
            return Math.Pow(lambda, k) / mfact * Math.Pow(Math.E, -lambda) * 100;
        }
    }
}
