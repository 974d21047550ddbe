/*
 * MACD indicator. Execute fills three series per bar: the MACD line (fast minus slow exponential
 * average of the close), its signal line (an exponential average of the MACD line), and the
 * divergence between them. DetectSignals turns sign changes of the divergence into buy and sell
 * signals. Execute has to run before DetectSignals, which reads the divergence Execute writes. The
 * period and color fields go out to a MacdViewModel dialog through CreateDialog and come back
 * through DialogResult.
 */
using System.Collections.Generic;
using System.ComponentModel;
using StockAnalysis.Caliburn;
using StockAnalysis.Interfaces;
using StockAnalysis.Tools;
using StockAnalysis.ViewModels.Dialogs;
using Caliburn.Micro;

namespace StockAnalysis.Core.IndicatorTypes
{
    [Description("MACD")]
    public class Macd : Indicator
    {
        int fast = 12;

        int slow = 26;

        int smooth = 9;

        public Macd(IDataSet dataSet) : base(dataSet, 3, "MACD")
        {
            Set(SeriesType.Line, "MACD", ValuesOut.Listed | ValuesOut.Export, null, 2);
            Set(SeriesType.Line, "Signál", ValuesOut.Listed | ValuesOut.Export, null, 1);
            Set(SeriesType.Area, "Divergence", ValuesOut.Listed | ValuesOut.Export, null, 0);
        }

        protected override void ValuesDesc()
        {
            Values[0].UpdateDesc(fast, slow);
            Values[1].UpdateDesc(smooth);
        }

        protected override void SettingDesc(params object[] settings)
        {
            // The settings argument is ignored; the description always shows the current fast,
            // slow and smooth periods.
            base.SettingDesc(fast, slow, smooth);
        }

        protected override IEnumerable<Signal> DetectSignals()
        {
            for (int i = 1; i < Data.Length; i++)
            {
                bool? buy = null;

                if (Values[2][i - 1].IsNaN())
                {
                    continue;
                }

                // A negative product means the divergence crossed zero between the two bars, and
                // the new sign picks the side. For -0.2 then 0.1 the product is -0.02, so a buy is
                // emitted. An exact zero or a NaN at bar i gives no signal.
                if (Values[2][i - 1]*Values[2][i] < 0)
                {
                    buy = Values[2][i] > 0;
                }

                if (buy != null)
                {
                    yield return new Signal(Data[i].Date, Data[i].Close, buy.Value);
                }
            }
        }

        protected override void Execute()
        {
            // With the defaults, 26 + 9 - 1 = 34. The MACD line starts at bar 26, the signal
            // average is seeded at bar 34 from earlier MACD values, and the signal and divergence
            // series get their first values at bar 35.
            int barsBack = slow + smooth - 1;
            var ewmas = new double[3]
            {
                Data.Sma(d => d.Close, fast),
                Data.Sma(d => d.Close, slow),
                Data.Sma(d => d.Close, smooth)
            };

            // Bars before each series starts stay NaN, which DetectSignals and the plot treat as
            // having no value.
            Values[0].Clear(double.NaN);
            Values[1].Clear(double.NaN);
            Values[2].Clear(double.NaN);

            for (int i = 0; i < Data.Length; i++)
            {
                if (i >= fast)
                {
                    ewmas[0] = Data[i].Close.Ema(fast, ewmas[0]);
                    if (i >= slow)
                    {
                        ewmas[1] = Data[i].Close.Ema(slow, ewmas[1]);
                        Values[0][i] = ewmas[0] - ewmas[1];
                        if (i >= barsBack)
                        {
                            if (i == barsBack)
                            {
                                ewmas[2] = Values[0].Sma(slow, smooth);
                            }
                            else
                            {
                                ewmas[2] = Values[0][i].Ema(smooth, ewmas[2]);
                                Values[1][i] = ewmas[2];
                                Values[2][i] = Values[0][i] - ewmas[2];
                            }
                        }
                    }
                }
            }
        }

        protected override Screen CreateDialog()
        {
            return new MacdViewModel
            {
                Slow = slow, Fast = fast, 
                Smooth = smooth, MacdColor = Values[0].Color,
                SignalColor = Values[1].Color, 
                DivColor = Values[2].Color
            };
        }

        protected override void DialogResult(Screen config)
        {
            // The cast assumes the Screen is the one built by CreateDialog.
            var d = (MacdViewModel)config;
            slow = d.Slow;
            fast = d.Fast;
            smooth = d.Smooth;
            Values[0].Color = d.MacdColor;
            Values[1].Color = d.SignalColor;
            Values[2].Color = d.DivColor;
        }
    }
}
