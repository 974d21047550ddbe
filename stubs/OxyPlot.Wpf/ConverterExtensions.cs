// Stand-in for OxyPlot.Wpf's ConverterExtensions, written from the program's calls
// (Tools/KnownColor.cs, Helper/KnownColor.cs, Plot/StockPlotEx.cs): WPF colour to OxyColor.
namespace OxyPlot.Wpf
{
    public static class ConverterExtensions
    {
        public static OxyColor ToOxyColor(this System.Windows.Media.Color color)
        {
            return OxyColor.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
