/*
 * Turns each full window of windowSize closes into a vector of its DimensionSize strongest
 * periodicities, trains a self-organizing map on all those vectors, and then, for each bar,
 * averages the next-bar returns of earlier windows that landed on the same neuron. That average, a
 * geometric mean minus one, is the first series; the other two are flat lines at +limit and
 * -limit. DetectSignals buys when the mean reaches limit and sells when it falls to -limit.
 * Execute builds windows and som, and CustomExportValues reads windows again, so export needs a
 * run first.
 */
using Caliburn.Micro;
using StockAnalysis.Core.Som;
using StockAnalysis.Interfaces;
using StockAnalysis.Tools;
using StockAnalysis.ViewModels.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace StockAnalysis.Core.IndicatorTypes
{
    [Description("Shlukování významných period")]
    public class Clustering : Indicator
    {
        /// <summary>
        /// Passed as the epsilon to Som.Compute, whose loop repeats passes only while a whole
        /// pass's summed error stays below this value.
        /// </summary>
        private const double SomEpsilon = 0.000000001;
        /// <summary>
        /// Length of each Periodicity vector, which is also the SOM input width and the number of
        /// export columns.
        /// </summary>
        private const int DimensionSize = 4;

        private class Window
        {
            public Window(FixedQueue<double> queue, int time, double lambda)
            {
                Time = time;
                // Keeps the DimensionSize largest values, the SOM input width, in descending order.
                Periodicity = Periodogram.GetPeriodicity(queue, queue.Size, lambda).OrderByDescending(p => p).Take(DimensionSize).ToArray();
            }
            public double[] Periodicity { get; private set; }
            public int Time { get; private set; } 
        }

        private int networkSize = 24;
        private double learningRadius = 5;
        private double learningRate = 0.01;
        private int windowSize = 60;
        private double lambda = 0.01;
        private double limit = 0.005;
        /// <summary>
        /// Indexed by bar, and null for bars before the window first fills.
        /// </summary>
        private Window[] windows;
        private Som<Window> som;

        public Clustering(IDataSet parent) : base(parent, 3, "SVP")
        {
            var color = KnownColor.GetRandom();
            Set(SeriesType.Line, "Průměrný relativ. přírůstek", ValuesOut.Listed | ValuesOut.Export);
            // These two series hold +limit and -limit as set in Execute; the first is exported
            // only, and the second is listed only.
            Set(SeriesType.Line, "Limit signálu", ValuesOut.Export, color, -1);
            Set(SeriesType.Line, "Limit signálu", ValuesOut.Listed, color, -1);
        }

        public override IEnumerable<IEnumerable<string>> CustomExportValues()
        {
            for (int i = 0; i < Data.Length; i++)
            {
                // Periodicities are written rounded to whole numbers, and a value that rounds to 0
                // prints as an empty string under the "#" format.
                yield return windows[i] == null ? Enumerable.Empty<string>() : windows[i].Periodicity.Select(p => p.ToString("#"));
            }
        }

        public override IEnumerable<string> CustomExportHeaders()
        {
            return Enumerable.Range(1, DimensionSize).Select(r => "Periodicita " + r);
        }

        protected override void ValuesDesc()
        {
            Values[0].UpdateDesc(windowSize, lambda);
            Values[1].UpdateDesc(limit);
        }

        protected override void SettingDesc(params object[] settings)
        {
            base.SettingDesc(limit);
        }

        protected override IEnumerable<Signal> DetectSignals()
        {
            for (int i = windowSize - 1; i < Data.Length; i++)
            {
                if (Math.Abs(Values[0][i]) >= limit)
                {
                    // The sign of the mean return picks the side: positive buys, and negative
                    // sells.
                    yield return new Signal(Data[i].Date, Data[i].Close, Values[0][i] > 0);
                }
            }
        }

        protected override void Execute()
        {
            som = new Som<Window>(w => w.Periodicity);
            windows = new Window[Data.Length];
            Values[0].Clear(double.NaN);
            Values[1].Clear(limit);
            Values[2].Clear(-limit);
            var queue = new FixedQueue<double>(windowSize);
            int i;
            for (i = 0; i < Data.Length; i++)
            {
                queue.Push(Data[i].Close);
                if (queue.Initiated)
                {
                    windows[i] = new Window(queue, i, lambda);
                }
            }
            // SkipWhile drops the leading null entries for bars before the window filled. The map
            // has networkSize² neurons, which is 576 at the default of 24.
            som.Compute(windows
                .SkipWhile(w => w == null)
                .ToArray(),
                DimensionSize,
                networkSize, 
                SomEpsilon, 
                learningRadius,
                learningRate);

            // Groups the training windows by the neuron each one wins, as (neuron, windows) pairs.
            var winners = som.GetWinners(Tuple.Create).ToArray();
            for (i = windowSize - 1; i < Data.Length; i++)
            {
                // When windows[i] is set, it was itself a training input and the network does not
                // change after training, so its neuron is among winners and First finds it.
                int current = som.GetWinner(windows[i]);
                var winner = winners.First(w => w.Item1 == current);
                double pr = 1;
                int c = 0;
                foreach (var window in winner.Item2)
                {
                    // Only windows that end before bar i count, so their next close is known at
                    // bar i.
                    if (window.Time < i)
                    {
                        pr *= Data[window.Time + 1].Close / Data[window.Time].Close;
                        c++;
                    }
                }
                // c is the number of ratios multiplied, and no ratio gives 0. Example: ratios 1.02
                // and 1.04 give c = 2 and sqrt(1.0608) - 1 = 0.0300.
                Values[0][i] = c < 1 ? 0 : Math.Pow(pr, 1D/c) - 1;
            }
        }

        protected override Screen CreateDialog()
        {
            return new ClusteringViewModel
            {
                NetworkSize = networkSize,
                LearningRate = learningRate,
                LearningRadius = learningRadius,
                WindowSize = windowSize,
                Lambda = lambda,
                Limit = limit,
                ClusteringColor = Values[0].Color,
                LimitColor = Values[1].Color
            };
        }

        protected override void DialogResult(Screen config)
        {
            ClusteringViewModel model = (ClusteringViewModel)config;
            networkSize = model.NetworkSize;
            learningRate = model.LearningRate;
            learningRadius = model.LearningRadius;
            windowSize = model.WindowSize;
            lambda = model.Lambda;
            limit = model.Limit;
            Values[0].Color = model.ClusteringColor;
            Values[1].Color = model.LimitColor;
            // Both limit lines share one color.
            Values[2].Color = model.LimitColor;
        }
    }
}
