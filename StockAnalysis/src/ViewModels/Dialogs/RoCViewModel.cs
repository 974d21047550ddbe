/*
 * Settings dialog for the RoC indicator: an integer period, a real-valued limits level and two
 * colours. The Period and Limits setters re-raise CanResultOk; the colour setters do not.
 */
using Caliburn.Micro;
using StockAnalysis.Tools;

namespace StockAnalysis.ViewModels.Dialogs
{
    public sealed class RoCViewModel : Screen
    {
        KnownColor limitsColor;
        /// <summary>
        /// A single real value, checked only for being above zero.
        /// </summary>
        double limits;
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

        public double Limits
        {
            get { return this.limits; }
            set
            {
                this.limits = value;
                this.NotifyOfPropertyChange(() => this.Limits);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        /// <summary>
        /// Period and limits must both be strictly positive. Period 12 with limits 0.0 keeps OK
        /// disabled, while limits 2.5 enables it. Neither value has an upper bound.
        /// </summary>
        public bool CanResultOk
        {
            get { return this.period > 0 && this.limits > 0d; }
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
