namespace StockAnalysis.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for IndicatorListView.xaml
    /// </summary>
    public partial class IndicatorListView : UserControl
    {
        public IndicatorListView()
        {
            InitializeComponent();
        }
    }
}
