/*
 * Code-behind of a dialog window whose content comes from its XAML.
 */
namespace StockAnalysis.Views.Dialogs
{
    using System.Windows;

    public partial class AlligatorView : Window
    {
        public AlligatorView()
        {
            InitializeComponent();
        }
    }
}
