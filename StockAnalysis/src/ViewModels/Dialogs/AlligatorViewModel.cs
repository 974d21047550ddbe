/*
 * Holds the settings of the alligator indicator dialog: three line lengths and three shifts, a CCI
 * period with its limit, and a colour for each line. Every numeric setter also re-raises
 * CanResultOk, which Caliburn.Micro uses to guard ResultOk, so the OK button tracks the ordering
 * rules as values are edited. Colour setters skip that notice because colours are not checked. The
 * dialog closes with true on OK and false on cancel.
 */
using Caliburn.Micro;
using StockAnalysis.Tools;

namespace StockAnalysis.ViewModels.Dialogs
{
    public sealed class AlligatorViewModel : Screen
    {
        /// <summary>
        /// Colours only; none of them takes part in CanResultOk.
        /// </summary>
        KnownColor jawsColor;
        KnownColor teethColor;
        KnownColor lipsColor;
        KnownColor cciColor;
        KnownColor cciLimitColor;
        /// <summary>
        /// Line lengths and their shifts; CanResultOk requires each group to be strictly ordered,
        /// with lips the smallest and jaws the largest.
        /// </summary>
        int jaws;
        int jawsShift;
        int lipsShift;
        int teeth;
        int teethShift;
        int lips;
        int cciLimit;
        int cci;

        public KnownColor JawsColor
        {
            get { return this.jawsColor; }
            set
            {
                this.jawsColor = value;
                this.NotifyOfPropertyChange(() => this.JawsColor);
            }
        }

        public KnownColor TeethColor
        {
            get { return this.teethColor; }
            set
            {
                this.teethColor = value;
                this.NotifyOfPropertyChange(() => this.TeethColor);
            }
        }

        public KnownColor LipsColor
        {
            get { return this.lipsColor; }
            set
            {
                this.lipsColor = value;
                this.NotifyOfPropertyChange(() => this.LipsColor);
            }
        }

        public KnownColor CciColor
        {
            get { return this.cciColor; }
            set
            {
                this.cciColor = value;
                this.NotifyOfPropertyChange(() => this.CciColor);
            }
        }

        public KnownColor CciLimitColor
        {
            get { return this.cciLimitColor; }
            set
            {
                this.cciLimitColor = value;
                this.NotifyOfPropertyChange(() => this.CciLimitColor);
            }
        }

        public int Jaws
        {
            get { return this.jaws; }
            set
            {
                this.jaws = value;
                // Each numeric setter ends by re-raising CanResultOk, because changing one value
                // can put it out of order with its neighbours.
                this.NotifyOfPropertyChange(() => this.Jaws);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        public int JawsShift
        {
            get { return this.jawsShift; }
            set
            {
                this.jawsShift = value;
                this.NotifyOfPropertyChange(() => this.JawsShift);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        public int LipsShift
        {
            get { return this.lipsShift; }
            set
            {
                this.lipsShift = value;
                this.NotifyOfPropertyChange(() => this.LipsShift);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        public int Teeth
        {
            get { return this.teeth; }
            set
            {
                this.teeth = value;
                this.NotifyOfPropertyChange(() => this.Teeth);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        public int TeethShift
        {
            get { return this.teethShift; }
            set
            {
                this.teethShift = value;
                this.NotifyOfPropertyChange(() => this.TeethShift);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        public int Lips
        {
            get { return this.lips; }
            set
            {
                this.lips = value;
                this.NotifyOfPropertyChange(() => this.Lips);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        public int CciLimit
        {
            get { return this.cciLimit; }
            set
            {
                this.cciLimit = value;
                this.NotifyOfPropertyChange(() => this.CciLimit);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        public int Cci
        {
            get { return this.cci; }
            set
            {
                this.cci = value;
                this.NotifyOfPropertyChange(() => this.Cci);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        /// <summary>
        /// Accepts only 0 &lt; lipsShift &lt; teethShift &lt; jawsShift and 0 &lt; lips &lt; teeth
        /// &lt; jaws, plus a positive cciLimit and cci. Example: lengths 5, 8, 13 with shifts 3, 5,
        /// 8 pass. Setting teeth to 5, equal to lips, fails because every comparison is strict.
        /// </summary>
        public bool CanResultOk
        {
            get { return this.lipsShift > 0 && this.teethShift > this.lipsShift && this.jawsShift > this.teethShift && this.lips > 0 && this.teeth > this.lips && this.jaws > this.teeth && this.cciLimit > 0 && this.cci > 0; }
        }

        /// <summary>
        /// Closes with a true dialog result. The button bound to this action is disabled while
        /// CanResultOk is false.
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
