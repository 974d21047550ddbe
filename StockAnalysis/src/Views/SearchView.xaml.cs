namespace StockAnalysis.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interakční logika pro SearchView.xaml
    /// </summary>
    public partial class SearchView : UserControl
    {
        public SearchView()
        {
            InitializeComponent();
        }
    }
}
