// Stand-in for OxyPlot.Wpf's PngExporter, written from the program's calls (Plot/PlotExt.cs
// ExportView): saves a plot model as PNG, drawn by OxyPlot.SkiaSharp's PngExporter.
using System.IO;

namespace OxyPlot.Wpf
{
    public class PngExporter
    {
        public OxyColor Background { get; set; } = OxyColors.White;

        public int Width { get; set; } = 600;

        public int Height { get; set; } = 400;

        /// <summary>
        /// Writes the model as a PNG of Width x Height. Background fills the picture where the
        /// model has no background of its own.
        /// </summary>
        public void Export(IPlotModel model, Stream stream)
        {
            var skia = new SkiaSharp.PngExporter { Width = Width, Height = Height };
            var plotModel = model as PlotModel;
            var modelBackground = model.Background;
            if (plotModel != null && !modelBackground.IsVisible())
            {
                plotModel.Background = Background;
            }
            try
            {
                skia.Export(model, stream);
            }
            finally
            {
                if (plotModel != null)
                {
                    plotModel.Background = modelBackground;
                }
            }
        }
    }
}
