/*
 * Collects a profit limit, a loss limit and a time frame for trade statistics, re-raising
 * CanResultOk on each change so the OK button follows the inputs.
 */
using Caliburn.Micro;

namespace StockAnalysis.ViewModels.Dialogs
{
    /// <summary>
    /// Trade statistics dialog; zero is accepted for every value.
    /// </summary>
    public sealed class StatsViewModel : Screen
    {
        /// <summary>
        /// Both limits are doubles with no upper bound checked.
        /// </summary>
        double profitLimit;
        double lossLimit;
        int timeFrame;

        public double ProfitLimit
        {
            get { return this.profitLimit; }
            set
            {
                this.profitLimit = value;
                this.NotifyOfPropertyChange(() => this.ProfitLimit);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        public double LossLimit
        {
            get { return this.lossLimit; }
            set
            {
                this.lossLimit = value;
                this.NotifyOfPropertyChange(() => this.LossLimit);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        public int TimeFrame
        {
            get { return this.timeFrame; }
            set
            {
                this.timeFrame = value;
                this.NotifyOfPropertyChange(() => this.TimeFrame);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        /// <summary>
        /// Rejects only negative values: timeFrame 0 with both limits at 0 passes, while lossLimit
        /// -1 fails. ProfitLimit is read through its property, which returns the same field.
        /// </summary>
        public bool CanResultOk
        {
            get { return this.timeFrame >= 0 && this.ProfitLimit >= 0d && this.lossLimit >= 0d; }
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
