/*
 * Settings dialog for the candle indicator: a probability and a period, plus colours for the
 * probability line and its limit. The two numeric setters re-raise CanResultOk so the OK button
 * follows them.
 */
using Caliburn.Micro;
using StockAnalysis.Tools;

namespace StockAnalysis.ViewModels.Dialogs
{
    public sealed class CandlesViewModel : Screen
    {
        /// <summary>
        /// Colours are not validated and do not raise CanResultOk.
        /// </summary>
        KnownColor probabilityColor;
        KnownColor limitColor;
        double probability;
        int period;

        public KnownColor ProbabilityColor
        {
            get { return this.probabilityColor; }
            set
            {
                this.probabilityColor = value;
                this.NotifyOfPropertyChange(() => this.ProbabilityColor);
            }
        }

        public KnownColor LimitColor
        {
            get { return this.limitColor; }
            set
            {
                this.limitColor = value;
                this.NotifyOfPropertyChange(() => this.LimitColor);
            }
        }

        public double Probability
        {
            get { return this.probability; }
            set
            {
                this.probability = value;
                this.NotifyOfPropertyChange(() => this.Probability);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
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

        /// <summary>
        /// Both values must be strictly positive: period 10 with probability 0.5 passes, while
        /// probability 0 keeps OK disabled. No upper bound is checked.
        /// </summary>
        public bool CanResultOk
        {
            get { return this.probability > 0d && this.period > 0; }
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
