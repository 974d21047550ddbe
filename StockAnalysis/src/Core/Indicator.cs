/*
 * Abstract base for indicators computed over the parent data set's Data. Subclasses register a
 * fixed number of output series through Set. Filling the last slot triggers Update, which runs
 * Execute, ValuesDesc and SettingDesc, then builds Stats from the detected signals. ShowDialog
 * lets the user edit the settings in a modal screen, applies them through DialogResult, and reruns
 * Update through a caller-supplied runner.
 */
using Caliburn.Micro;
using StockAnalysis.Tools;
using StockAnalysis.Caliburn;
using StockAnalysis.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace StockAnalysis.Core
{
    public abstract class Indicator : IIndicator
    {
        private string settingDesc;
        /// <summary>
        /// Number of Values slots filled so far, and the index of the next Set.
        /// </summary>
        private int stack;

        protected Indicator(IDataSet parent, int valuesCount, string shortName)
        {
            Name = DescAttr.FromType(this.GetType());
            this.Values = new IValues[valuesCount];
            this.Stats = new Stats(parent.Data, 0.001);
            ShortName = shortName;
            Parent = parent;
        }
    
        public IDataSet Parent { get; private set; }
        public string ShortName { get; private set; }
        public string Name { get; private set; }
        public IValues[] Values { get; private set; }
        public Stats Stats { get; private set; }
        public Data[] Data => Parent.Data;
        public IEnumerable<IValues> ListedValues => Values.Where(v => v.Output.HasFlag(ValuesOut.Listed));

        public virtual IEnumerable<string> CustomExportHeaders() => Enumerable.Empty<string>();

        /// <summary>
        /// One empty sequence per data point, keeping export rows aligned with Data.
        /// </summary>
        public virtual IEnumerable<IEnumerable<string>> CustomExportValues() => Enumerable.Range(0, Data.Length).Select(r => Enumerable.Empty<string>());
    
        public void Update()
        {
            Execute();
            ValuesDesc();
            SettingDesc();
            // Stats.Create reads settingDesc, which SettingDesc assigns in the step just before.
            Stats.Create(settingDesc, DetectSignals());
        }

        public async Task<bool> ShowDialog(Func<Action, Task> async)
        {
            Screen screen = CreateDialog();
            screen.DisplayName = ShortName;
            screen.Parent = IoC.Get<IShell>();

            // Only an explicit false cancels; a true or null result goes on to apply the dialog.
            if (CaliburnExt.WindowManager.ShowDialog(screen) == false)
            {
                return false;
            }
            this.DialogResult(screen);
            // The caller decides how the update runs, for example as a background task.
            await async(() => this.Update());
            return true;
        }

        protected void Set(SeriesType series, string name, ValuesOut output, KnownColor color = null, int? layer = null)
        {
            // A missing color gets a random one, and a missing layer defaults to the slot index,
            // so the third Set call without a layer gets layer 2.
            Values[stack] = new Values(series, name, Data.Length, output, color ?? KnownColor.GetRandom(), layer ?? stack);
            // Set must be called exactly valuesCount times: the last call runs Update, and a
            // further call would index past Values.
            if (++stack == Values.Length) Update();
        }

        protected abstract IEnumerable<Signal> DetectSignals();

        protected virtual void SettingDesc(params object[] settings)
        {
            // For example, ShortName "SMA" with setting 14 gives "SMA (14)", and no settings give
            // "SMA ()".
            settingDesc = $"{ShortName} ({string.Join(", ", settings)})";
        }

        protected abstract void ValuesDesc();

        protected abstract Screen CreateDialog();

        protected abstract void DialogResult(Screen config);

        protected abstract void Execute();
    }
}
