namespace StockAnalysis.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ListView.xaml
    /// </summary>
    public partial class ListView : UserControl
    {
        public ListView()
        {
            InitializeComponent();
        }
    }
}
