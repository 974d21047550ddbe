/*
 * Settings dialog for the MFI indicator: a period, oversold and overbought levels, and colours for
 * the period line and the limits. Numeric setters re-raise CanResultOk so the OK button tracks
 * validity.
 */
using Caliburn.Micro;
using StockAnalysis.Tools;

namespace StockAnalysis.ViewModels.Dialogs
{
    public sealed class MfiViewModel : Screen
    {
        /// <summary>
        /// Colours are only stored; they never affect CanResultOk.
        /// </summary>
        KnownColor limitsColor;
        int overbought;
        int oversold;
        KnownColor periodColor;
        int period;

        public KnownColor PeriodColor
        {
            get { return this.periodColor; }
            set
            {
                this.periodColor = value;
                this.NotifyOfPropertyChange(() => this.PeriodColor);
            }
        }

        public KnownColor LimitsColor
        {
            get { return this.limitsColor; }
            set
            {
                this.limitsColor = value;
                this.NotifyOfPropertyChange(() => this.LimitsColor);
            }
        }

        public int Period
        {
            get { return this.period; }
            set
            {
                this.period = value;
                this.NotifyOfPropertyChange(() => this.Period);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        public int Overbought
        {
            get { return this.overbought; }
            set
            {
                this.overbought = value;
                this.NotifyOfPropertyChange(() => this.Overbought);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        public int Oversold
        {
            get { return this.oversold; }
            set
            {
                this.oversold = value;
                this.NotifyOfPropertyChange(() => this.Oversold);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        /// <summary>
        /// Needs a positive period and 0 &lt; oversold &lt; overbought. Oversold 20 with overbought
        /// 80 passes, while equal levels such as 50 and 50 fail. No upper bound is placed on
        /// overbought.
        /// </summary>
        public bool CanResultOk
        {
            get { return this.period > 0 && this.oversold > 0 && this.overbought > this.oversold; }
        }

        /// <summary>
        /// Closes with a true dialog result; ResultCancel closes with false.
        /// </summary>
        public void ResultOk()
        {
            this.TryClose(true);
        }

        public void ResultCancel()
        {
            this.TryClose(false);
        }
    }
}
