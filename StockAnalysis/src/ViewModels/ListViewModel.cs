/*
 * Holds the data sets the user has loaded and tracks the selected one. Selecting a set publishes a
 * Change event and deleting it publishes Del, both as EventDesc<DataSet>. ShowInfo lists the
 * selected set's details in a message box.
 */
using Caliburn.Micro;
using StockAnalysis.Core;
using StockAnalysis.Tools;
using System.Windows;

namespace StockAnalysis.ViewModels
{
    public class ListViewModel : Screen
    {
        private readonly IEventAggregator events;
        private DataSet dataSet;

        public ListViewModel(IEventAggregator events)
        {
            DataSets = new BindableCollection<DataSet>();

            this.events = events;
        }

        public bool IsSelected { get { return dataSet != null; } }

        public BindableCollection<DataSet> DataSets { get; private set; }

        public DataSet SelectedDataSet
        {
            get { return dataSet; }
            set
            {
                dataSet = value;

                NotifyOfPropertyChange(() => IsSelected);
                NotifyOfPropertyChange(() => SelectedDataSet);

                // BeginPublishOnUIThread only queues the event on the UI thread, so the setter
                // returns before handlers run; a null selection publishes nothing.
                if (dataSet != null)
                    events.BeginPublishOnUIThread(new EventDesc<DataSet>(dataSet, EventType.Change));
            }
        }

        public void DeleteDataSet()
        {
            DataSets.Remove(dataSet);

            NotifyOfPropertyChange(() => DataSets);

            // The dataSet field is not cleared here, so the Del event still carries the removed
            // set and it stays selected.
            events.PublishOnUIThread(new EventDesc<DataSet>(dataSet, EventType.Del));
        }

        public void ShowInfo()
        {
            // Shows the symbol, exchange, type, name, date range as dd.MM.yyyy, interval and
            // number of values of the selected set.
            MessageBox.Show(
string.Format("Symbol:\t\t{0}\r\nBurza:\t\t{1}\r\nDruh:\t\t{2}\r\nNázev:\t\t{3}\r\nRozsah:\t\t{4}\r\nInterval:\t\t{5}\r\nPočet hodnot:\t{6}\r\n",
dataSet.Market.Symbol, dataSet.Market.Exchange, dataSet.Market.Type.FromFieldName(), dataSet.Market.Name, string.Format("{0:dd.MM.yyyy} - {1:dd.MM.yyyy}", dataSet.FromDate, dataSet.ToDate), dataSet.Tick.FromFieldName(), dataSet.Data.Length)
,
"Informace o datech",
MessageBoxButton.OK,
MessageBoxImage.None);
        }
    }
}
