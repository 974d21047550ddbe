/*
 * Backs a list of the indicators that belong to the current data set, and lets the user add one by
 * registered name, select, delete, configure or export it. The indicators field is shared by every
 * member and stays null until ChangeSource supplies a data set, so IsLoaded and IsSelected guard
 * the selection-related members. Each user action reports back through the event aggregator as an
 * EventDesc<Indicator> carrying Change, Add, Del or Refresh, after the list itself is updated.
 */
using Caliburn.Micro;
using StockAnalysis.Caliburn;
using StockAnalysis.Core;
using StockAnalysis.Tools;
using System;
using System.Linq;

namespace StockAnalysis.ViewModels
{
    public class IndicatorListViewModel : Screen
    {
        private readonly IEventAggregator events;
        private Core.Indicators indicators;
        private string indicatorName;
        /// <summary>
        /// Starts true, so IsLoaded turns on as soon as ChangeSource gives a non-null collection;
        /// setting it false hides the selection without discarding it.
        /// </summary>
        private bool loaded = true;

        public IndicatorListViewModel(IEventAggregator events)
        {
            this.events = events;
        }

        /// <summary>
        /// IsLoaded is checked first so indicators is never dereferenced while it is still null.
        /// </summary>
        public bool IsSelected { get { return IsLoaded && indicators.Current != null; } }

        public bool IsLoaded
        {
            get { return indicators != null && loaded; }
            set
            {
                loaded = value;

                NotifyOfPropertyChange(() => IsLoaded);
                // IsSelected is derived from IsLoaded, so bindings on both must be refreshed
                // together.
                NotifyOfPropertyChange(() => IsSelected);
            }
        }

        public BindableCollection<string> IndicatorNames { get { return Core.Indicators.Registered.ToBindable(); } }

        public string SelectedIndicatorName
        {
            get { return indicatorName; }
            set
            {
                indicatorName = value;

                // Caliburn pairs CanAddIndicator with the AddIndicator action as its guard, so the
                // add button follows this notification.
                NotifyOfPropertyChange(() => CanAddIndicator);
                NotifyOfPropertyChange(() => SelectedIndicatorName);
            }
        }

        public BindableCollection<Indicator> Indicators { get { return indicators.ToBindable(); } }

        public Indicator SelectedIndicator
        {
            get { return IsLoaded ? indicators.Current : default(Indicator); }
            set
            {
                if (!IsLoaded)
                    return;

                indicators.Current = value;

                NotifyOfPropertyChange(() => IsSelected);
                NotifyOfPropertyChange(() => SelectedIndicator);

                // Clearing the selection (null) updates bindings but publishes no Change event.
                if (indicators.HasCurrent)
                    events.PublishOnUIThread(new EventDesc<Indicator>(indicators.Current, EventType.Change));
            }
        }

        public bool CanAddIndicator
        {
            get
            {
                return indicatorName != null;
            }
        }

        public void ChangeSource(DataSet source)
        {
            indicators = source == null ? null : source.Indicators;
            // Clears the picked name so a name chosen for the previous data set does not carry
            // over, which also disables adding.
            SelectedIndicatorName = null;

            NotifyOfPropertyChange(() => IsLoaded);
            NotifyOfPropertyChange(() => IsSelected);
            NotifyOfPropertyChange(() => SelectedIndicator);
            NotifyOfPropertyChange(() => Indicators);
        }

        public async void AddIndicator()
        {
            // The add runs through CaliburnExt.Async with the aggregator; afterwards the event
            // reports whatever indicator is last in the list, taken to be the new one.
            await CaliburnExt.Async<Indicator>(() => indicators.Add(indicatorName), events);
            SelectedIndicatorName = null;

            NotifyOfPropertyChange(() => Indicators);

            events.PublishOnUIThread(new EventDesc<Indicator>(indicators.Last(), EventType.Add));
        }

        public void DeleteIndicator()
        {
            // Del is published before Remove, so subscribers still find the indicator in the list
            // and as Current while they react.
            events.PublishOnUIThread(new EventDesc<Indicator>(indicators.Current, EventType.Del));
            
            indicators.Remove(indicators.Current);

            NotifyOfPropertyChange(() => Indicators);
        }

        public void ShowSignalDialog()
        {
            // Refresh is published only when the dialog returns true.
            if (indicators.Current.Stats.ShowDialog())
                events.PublishOnUIThread(new EventDesc<Indicator>(indicators.Current, EventType.Refresh));
        }

        public async void ShowConfigDialog()
        {
            // The dialog receives a callback that wraps its work in CaliburnExt.Async with the
            // aggregator; the list and subscribers are refreshed only when it returns true.
            if (await indicators.Current.ShowDialog(action => CaliburnExt.Async<DataSet>(action, events)))
            {
                NotifyOfPropertyChange(() => Indicators);

                events.PublishOnUIThread(new EventDesc<Indicator>(indicators.Current, EventType.Refresh));
            }
        }

        public void ExportIndicator()
        {
            ExportControler.Export(indicators.Current);
        }
    }
}
