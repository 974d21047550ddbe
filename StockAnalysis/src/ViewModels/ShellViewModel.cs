/*
 * Creates the child view models on one shared event aggregator and handles DataSet and Indicator
 * events for them, passing each change on to the children, the statistics and signal lists and the
 * profit plot. Signals and statistics are replaced as whole collections, each followed by a
 * property change notice so bindings pick up the new instance. After every handled event,
 * AsyncLock sets Waiting and the children's IsLoaded from the event type.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using OxyPlot;
using StockAnalysis.Caliburn;
using StockAnalysis.Core;
using StockAnalysis.Plot;
using StockAnalysis.Tools;

namespace StockAnalysis.ViewModels
{
    public class ShellViewModel : PropertyChangedBase, IShell, IHandle<EventDesc<DataSet>>, IHandle<EventDesc<Indicator>>
    {

        public ShellViewModel(IEventAggregator events)
        {
            IndicatorListViewModel = new IndicatorListViewModel(events);
            SearchViewModel = new SearchViewModel(events);
            ListViewModel = new ListViewModel(events);
            DataViewModel = new DataViewModel(events);

            Console = new BindableCollection<Msg>();
            ProfitPlot = new ProfitPlot();

            events.Subscribe(this);
            // Msg.Listener is set through the type name, so this replaces any listener set before;
            // new messages go to the top, newest first.
            Msg.Listener = msg => Console.Insert(0, msg);
        }

        public IndicatorListViewModel IndicatorListViewModel { get; private set; }
        public SearchViewModel SearchViewModel { get; private set; }
        public ListViewModel ListViewModel { get; private set; }
        public DataViewModel DataViewModel { get; private set; }

        /// <summary>
        /// Signals and Stats are not created here; they stay null until a DataSet Change or Refresh
        /// event builds them, and go back to null on Del.
        /// </summary>
        public BindableCollection<Signal> Signals { get; private set; }
        public BindableCollection<Stats> Stats { get; private set; }
        public BindableCollection<Msg> Console { get; private set; }

        public ProfitPlot ProfitPlot { get; private set; }

        public bool Waiting { get; private set; }

        #region Bus receivers

        public void Handle(EventDesc<DataSet> message)
        {
            DataSet model = message.Content;

            // Change points both the indicator list and the data view at the new set, while
            // Refresh leaves the indicator list alone. Del clears all three views. Other types,
            // such as StartWait, only reach AsyncLock.
            switch (message.Type)
            {
                case EventType.Add:
                    ListViewModel.DataSets.Add(model);
                    break;
                case EventType.Change:
                    IndicatorListViewModel.ChangeSource(model);
                    DataViewModel.ChangeSource(model);
                    UpdateStats(model);
                    break;
                case EventType.Refresh:
                    DataViewModel.ChangeSource(model);
                    UpdateStats(model);
                    break;
                case EventType.Del:
                    IndicatorListViewModel.ChangeSource(null);
                    DataViewModel.ChangeSource(null);
                    UpdateStats(null);
                    break;
            }

            AsyncLock(message.Type);
        }

        public void Handle(EventDesc<Indicator> message)
        {
            Indicator model = message.Content;

            switch (message.Type)
            {
                case EventType.Add:
                    Stats.Add(model.Stats);
                    break;
                case EventType.Change:
                    DataViewModel.StockPlot.SetValues(model.Values);
                    UpdateSignals(model.Stats);
                    break;
                // Refresh also calls Stats.Refresh so items already in the list show their changed
                // values.
                case EventType.Refresh:
                    DataViewModel.StockPlot.SetValues(model.Values);
                    UpdateSignals(model.Stats);
                    Stats.Refresh();
                    break;
                case EventType.Del:
                    DataViewModel.StockPlot.Clear(false);
                    Stats.Remove(model.Stats);
                    UpdateSignals(null);
                    break;
            }

            AsyncLock(message.Type);
        }

        #endregion

        #region Presentation

        public void ClearConsole()
        {
            Console.Clear();
        }

        public void SavePlotView()
        {
            ProfitPlot.SaveView();
        }

        public void SelectSignal(Signal signal)
        {
            // Moves the chart view to the selected signal's date.
            this.DataViewModel.Pan(signal.Date);
        }

        public void PlotLoaded(object sender)
        {
            (sender as IPlotView).BindProfitPlot();
        }

        #endregion

        private void UpdateStats(DataSet dataSet)
        {
            if (dataSet == null)
            {
                Stats = null;
                UpdateSignals(null);
            }
            else
            {
                Stats = dataSet.Indicators.GetStats().ToBindable();
                // Signals follow the set's current indicator and are cleared when it has none.
                var stats = dataSet.Indicators.HasCurrent
                    ? dataSet.Indicators.Current.Stats
                    : null;
                UpdateSignals(stats);
            }

            NotifyOfPropertyChange(() => Stats);
        }

        private void UpdateSignals(Stats stats)
        {
            if (stats == null)
            {
                Signals = null;
                ProfitPlot.Clear();
            }
            else
            {
                Signals = stats.Signals.ToBindable();
                // The profit plot always shows the same stats as the signal list.
                ProfitPlot.Set(stats);
            }

            NotifyOfPropertyChange(() => Signals);
        }

        private void AsyncLock(EventType type)
        {
            // StartWait sets Waiting to true and both IsLoaded flags to false; every other event
            // type sets Waiting to false and the flags to true, so any later event ends the wait.
            IndicatorListViewModel.IsLoaded = DataViewModel.IsLoaded = !(Waiting = type == EventType.StartWait);
            NotifyOfPropertyChange(() => Waiting);
        }

    }
}
