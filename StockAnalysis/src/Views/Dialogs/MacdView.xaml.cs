/*
 * A WPF dialog window whose constructor only loads its markup-defined content.
 */
namespace StockAnalysis.Views.Dialogs
{
    using System.Windows;

    public partial class MacdView : Window
    {
        public MacdView()
        {
            // Builds the window's controls from its XAML before it is shown.
            InitializeComponent();
        }
    }
}
