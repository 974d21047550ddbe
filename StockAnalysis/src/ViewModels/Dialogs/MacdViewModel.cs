/*
 * Collects MACD settings: fast, slow and smoothing periods, with colours for the MACD, signal and
 * divergence lines. Period setters re-raise CanResultOk so the OK button is re-evaluated on every
 * edit. Colours are not checked.
 */
using Caliburn.Micro;
using StockAnalysis.Tools;

namespace StockAnalysis.ViewModels.Dialogs
{
    public sealed class MacdViewModel : Screen
    {
        KnownColor signalColor;
        KnownColor macdColor;
        KnownColor divColor;
        /// <summary>
        /// Only slow is compared against the other two periods.
        /// </summary>
        int smooth;
        int fast;
        int slow;

        public KnownColor MacdColor
        {
            get { return this.macdColor; }
            set
            {
                this.macdColor = value;
                this.NotifyOfPropertyChange(() => this.MacdColor);
            }
        }

        public KnownColor SignalColor
        {
            get { return this.signalColor; }
            set
            {
                this.signalColor = value;
                this.NotifyOfPropertyChange(() => this.SignalColor);
            }
        }

        public KnownColor DivColor
        {
            get { return this.divColor; }
            set
            {
                this.divColor = value;
                this.NotifyOfPropertyChange(() => this.DivColor);
            }
        }

        public int Fast
        {
            get { return this.fast; }
            set
            {
                this.fast = value;
                this.NotifyOfPropertyChange(() => this.Fast);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        public int Smooth
        {
            get { return this.smooth; }
            set
            {
                this.smooth = value;
                this.NotifyOfPropertyChange(() => this.Smooth);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        public int Slow
        {
            get { return this.slow; }
            set
            {
                this.slow = value;
                this.NotifyOfPropertyChange(() => this.Slow);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        /// <summary>
        /// Requires smooth &gt; 0 and slow strictly above both smooth and fast. Fast 12, slow 26,
        /// smooth 9 passes; slow 9 with smooth 9 fails. Fast has no lower bound of its own, and
        /// only slow caps it.
        /// </summary>
        public bool CanResultOk
        {
            get { return this.smooth > 0 && this.slow > this.smooth && this.slow > this.fast; }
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
