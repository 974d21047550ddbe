/*
 * Lets the user search Yahoo for markets by text, choose a result, a data interval and an optional
 * date range, then download that market's data. LoadData builds a DataSet from the download and
 * publishes it as an Add event, then clears the search so a new one can start. Both network calls
 * run on worker tasks. CanLookup and CanLoadData act as Caliburn guards, and each setter that
 * feeds them raises their change notification.
 */
using Caliburn.Micro;
using StockAnalysis.Caliburn;
using StockAnalysis.Core;
using StockAnalysis.Core.DataSources;
using StockAnalysis.Interfaces;
using StockAnalysis.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace StockAnalysis.ViewModels
{
    public class SearchViewModel : Screen
    {
        private readonly YahooLookup yahooLookup = new YahooLookup();
        private readonly YahooData yahooData = new YahooData();
        private readonly IEventAggregator events;

        private BindableCollection<IMarket> results;
        private DateTime? fromDate, toDate;
        private IMarket market;
        public static readonly DateTime MinDate = new DateTime(1960, 01, 01);
        /// <summary>
        /// DateTime.Now is captured once when the type is initialised, so an empty ToDate means
        /// that moment, not the time of the load.
        /// </summary>
        public static readonly DateTime MaxDate = DateTime.Now;
        private DataTick tick = DataTick.Day;
        private string search;

        public SearchViewModel(IEventAggregator events)
        {
            this.events = events;
        }

        public string Search
        {
            get { return search; }
            set
            {
                search = value;

                NotifyOfPropertyChange(() => Search);
                NotifyOfPropertyChange(() => CanLookup);
            }
        }

        public DateTime? FromDate
        {
            get { return fromDate; }
            set
            {
                fromDate = value;

                NotifyOfPropertyChange(() => FromDate);
                NotifyOfPropertyChange(() => CanLoadData);
            }
        }

        public DateTime? ToDate
        {
            get { return toDate; }
            set
            {
                toDate = value;

                NotifyOfPropertyChange(() => ToDate);
                NotifyOfPropertyChange(() => CanLoadData);
            }
        }

        public BindableCollection<IMarket> Results
        {
            get { return results; }
            set
            {
                results = value;

                NotifyOfPropertyChange(() => Results);
                NotifyOfPropertyChange(() => CanLoadData);
            }
        }

        public IMarket SelectedResult
        {
            get { return market; }
            set
            {
                market = value;

                NotifyOfPropertyChange(() => SelectedResult);
                NotifyOfPropertyChange(() => CanLoadData);
            }
        }

        public IEnumerable<string> Ticks { get { return DescAttr.FromFieldsNameOf<DataTick>(); } }

        public string SelectedTick
        {
            get { return tick.FromFieldName(); }
            // FindField maps the display text chosen in the view back to a DataTick value, the
            // reverse of FromFieldName in the getter.
            set { tick = value.FindField<DataTick>(); NotifyOfPropertyChange(() => SelectedTick); }
        }

        public bool CanLoadData
        {
            // Missing dates fall back to MinDate and MaxDate. For example, FromDate 2020-05-01
            // with no ToDate compares against MaxDate, and equal dates fail because the test is
            // strict.
            get { return (FromDate ?? MinDate) < (ToDate ?? MaxDate) && market != null; }
        }

        /// <summary>
        /// Needs at least three characters after trimming; "  ab " trims to "ab", length 2, so
        /// lookup stays disabled.
        /// </summary>
        public bool CanLookup { get { return search != null && search.Trim().Length > 2; } }

        public async void LoadData()
        {
            await Task.Factory.StartNew(() =>
            {
                // Runs on a worker task; the result reaches the UI through PublishOnUIThread.
                List<Data> data = yahooData.GetResults(market.Symbol, tick, FromDate ?? MinDate, ToDate ?? MaxDate);

                // An empty download publishes nothing and leaves the search and results as they
                // were.
                if (data.Count == 0)
                    return;

                events.PublishOnUIThread(new EventDesc<DataSet>(new DataSet(data, market, tick), EventType.Add));

                // Clearing Search also turns CanLookup off, and nulling Results empties the result
                // list.
                Search = string.Empty;
                Results = null;
            });
        }

        public async void Lookup()
        {
            // The lookup and the assignment to Results both happen on the worker task.
            await Task.Factory.StartNew(() => Results = yahooLookup.GetResults(search).ToBindable());
        }

        public void OnKeyLookup(ActionExecutionContext context)
        {
            // Only key events are handled; any other event arguments are ignored.
            var e = context.EventArgs as KeyEventArgs;

            if (e != null)
            {
                // Return starts a lookup only when the same guard that drives the lookup button
                // allows it.
                if (e.Key == Key.Return && CanLookup)
                    Lookup();
            }
        }
    }
}
