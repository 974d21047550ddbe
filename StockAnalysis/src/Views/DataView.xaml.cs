using System.Windows;

namespace StockAnalysis.Views
{
    /// <summary>
    /// Interaction logic for DataView.xaml
    /// </summary>
    public partial class DataView
    {
        /// <summary>
        /// The controls are bound by name to the view model.
        /// </summary>
        public DataView()
        {
            InitializeComponent();
        }
    }
}
