// Stand-in for OxyPlot.Wpf's PlotView, written from the program's calls (the plot views bind Model;
// PlotExt.BindStockPlot/BindProfitPlot read ActualController; StockPlot and PlotExt call
// PlotModel.PlotView.InvalidatePlot). A WPF element that shows its model, drawn by OxyPlot.SkiaSharp,
// and hands mouse input to its controller, so that tracking, panning and zooming reach the model.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using OxyPlot.SkiaSharp;
using SkiaSharp;

namespace OxyPlot.Wpf
{
    /// <summary>
    /// Unlike OxyPlot.Wpf's PlotView, a templated Control that draws through WPF and also forwards
    /// keyboard and touch input to its controller, this stub rasterizes the model with SkiaSharp
    /// and forwards only mouse input.
    /// </summary>
    public class PlotView : FrameworkElement, IPlotView
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            "Model", typeof(PlotModel), typeof(PlotView),
            new PropertyMetadata(null, (d, e) => ((PlotView)d).OnModelChanged((PlotModel)e.OldValue, (PlotModel)e.NewValue)));

        private IPlotController defaultController;
        private TrackerHitResult tracker;
        private OxyRect? zoomRectangle;

        public PlotView()
        {
            Focusable = true;
        }

        public PlotModel Model
        {
            get { return (PlotModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        /// <summary>
        /// The controller for mouse input; when null, a default PlotController is used.
        /// </summary>
        public IPlotController Controller { get; set; }

        public PlotModel ActualModel
        {
            get { return Model; }
        }

        Model IView.ActualModel
        {
            get { return Model; }
        }

        public IController ActualController
        {
            get { return Controller ?? (defaultController ?? (defaultController = new PlotController())); }
        }

        public OxyRect ClientArea
        {
            get { return new OxyRect(0, 0, ActualWidth, ActualHeight); }
        }

        /// <summary>
        /// Updates the model (with its data when updateData is true) and redraws the view.
        /// </summary>
        public void InvalidatePlot(bool updateData = true)
        {
            var model = Model;
            if (model != null)
            {
                lock (model.SyncRoot)
                {
                    ((IPlotModel)model).Update(updateData);
                }
            }
            Redraw();
        }

        public void ShowTracker(TrackerHitResult trackerHitResult)
        {
            tracker = trackerHitResult;
            Redraw();
        }

        public void HideTracker()
        {
            tracker = null;
            Redraw();
        }

        public void ShowZoomRectangle(OxyRect rectangle)
        {
            zoomRectangle = rectangle;
            Redraw();
        }

        public void HideZoomRectangle()
        {
            zoomRectangle = null;
            Redraw();
        }

        public void SetCursorType(CursorType cursorType)
        {
            switch (cursorType)
            {
                case CursorType.Pan: Cursor = Cursors.Hand; break;
                case CursorType.ZoomRectangle: Cursor = Cursors.SizeNWSE; break;
                case CursorType.ZoomHorizontal: Cursor = Cursors.SizeWE; break;
                case CursorType.ZoomVertical: Cursor = Cursors.SizeNS; break;
                default: Cursor = Cursors.Arrow; break;
            }
        }

        public void SetClipboardText(string text)
        {
            Clipboard.SetText(text);
        }

        private void OnModelChanged(PlotModel oldModel, PlotModel newModel)
        {
            if (oldModel != null)
            {
                ((IPlotModel)oldModel).AttachPlotView(null);
            }
            if (newModel != null)
            {
                ((IPlotModel)newModel).AttachPlotView(this);
            }
            tracker = null;
            zoomRectangle = null;
            InvalidatePlot(true);
        }

        private void Redraw()
        {
            if (Dispatcher.CheckAccess()) InvalidateVisual();
            else Dispatcher.BeginInvoke(new Action(InvalidateVisual));
        }

        protected override void OnRender(DrawingContext dc)
        {
            var area = new Rect(0, 0, ActualWidth, ActualHeight);
            // A transparent fill makes the whole area receive the mouse.
            dc.DrawRectangle(Brushes.Transparent, null, area);
            var model = Model;
            if (model == null || area.Width < 1 || area.Height < 1) return;

            var dpi = VisualTreeHelper.GetDpi(this);
            int pixelWidth = (int)Math.Ceiling(area.Width * dpi.DpiScaleX);
            int pixelHeight = (int)Math.Ceiling(area.Height * dpi.DpiScaleY);
            // The model is drawn into a bitmap at device pixels and shown as one image;
            // OxyPlot.Wpf draws it as WPF elements on a canvas instead.
            using (var bitmap = new SKBitmap(new SKImageInfo(pixelWidth, pixelHeight, SKColorType.Bgra8888, SKAlphaType.Premul)))
            {
                using (var canvas = new SKCanvas(bitmap))
                using (var context = new SkiaRenderContext { RenderTarget = RenderTarget.PixelGraphic, SkCanvas = canvas, DpiScale = (float)dpi.DpiScaleX })
                {
                    canvas.Clear(SKColors.Transparent);
                    lock (model.SyncRoot)
                    {
                        ((IPlotModel)model).Render(context, new OxyRect(0, 0, area.Width, area.Height));
                    }
                }
                var image = BitmapSource.Create(pixelWidth, pixelHeight, 96 * dpi.DpiScaleX, 96 * dpi.DpiScaleY,
                    PixelFormats.Pbgra32, null, bitmap.GetPixels(), bitmap.ByteCount, bitmap.RowBytes);
                dc.DrawImage(image, area);
            }

            // A fixed translucent rectangle stands for the zoom box, where OxyPlot.Wpf shows its
            // templated zoom rectangle control.
            if (zoomRectangle.HasValue)
            {
                var r = zoomRectangle.Value;
                dc.DrawRectangle(new SolidColorBrush(Color.FromArgb(40, 255, 255, 0)), new Pen(Brushes.Black, 1),
                    new Rect(r.Left, r.Top, r.Width, r.Height));
            }

            // The tracker is a plain text box drawn here, not OxyPlot.Wpf's templated
            // TrackerControl.
            if (tracker != null && !string.IsNullOrEmpty(tracker.Text))
            {
                var text = new FormattedText(tracker.Text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    new Typeface("Segoe UI"), 12, Brushes.Black, dpi.PixelsPerDip);
                // The readout sits above right of the point, kept inside the view.
                double x = Math.Max(0, Math.Min(tracker.Position.X + 8, area.Width - text.Width - 8));
                double y = Math.Max(0, tracker.Position.Y - text.Height - 12);
                dc.DrawRectangle(new SolidColorBrush(Color.FromArgb(230, 255, 255, 225)), new Pen(Brushes.Gray, 1),
                    new Rect(x, y, text.Width + 8, text.Height + 4));
                dc.DrawText(text, new Point(x + 4, y + 2));
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            CaptureMouse();
            var args = new OxyMouseDownEventArgs
            {
                ChangedButton = ToOxyButton(e.ChangedButton),
                ClickCount = e.ClickCount,
                Position = Position(e),
                ModifierKeys = Modifiers()
            };
            ActualController.HandleMouseDown(this, args);
            e.Handled = args.Handled;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var args = MouseArgs(e);
            ActualController.HandleMouseMove(this, args);
            e.Handled = args.Handled;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            var args = MouseArgs(e);
            ActualController.HandleMouseUp(this, args);
            ReleaseMouseCapture();
            e.Handled = args.Handled;
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            var args = new OxyMouseWheelEventArgs { Delta = e.Delta, Position = Position(e), ModifierKeys = Modifiers() };
            ActualController.HandleMouseWheel(this, args);
            e.Handled = args.Handled;
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            ActualController.HandleMouseEnter(this, MouseArgs(e));
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            ActualController.HandleMouseLeave(this, MouseArgs(e));
        }

        private OxyMouseEventArgs MouseArgs(MouseEventArgs e)
        {
            return new OxyMouseEventArgs { Position = Position(e), ModifierKeys = Modifiers() };
        }

        private ScreenPoint Position(MouseEventArgs e)
        {
            var p = e.GetPosition(this);
            return new ScreenPoint(p.X, p.Y);
        }

        private static OxyModifierKeys Modifiers()
        {
            var keys = OxyModifierKeys.None;
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0) keys |= OxyModifierKeys.Shift;
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0) keys |= OxyModifierKeys.Control;
            if ((Keyboard.Modifiers & ModifierKeys.Alt) != 0) keys |= OxyModifierKeys.Alt;
            if ((Keyboard.Modifiers & ModifierKeys.Windows) != 0) keys |= OxyModifierKeys.Windows;
            return keys;
        }

        private static OxyMouseButton ToOxyButton(MouseButton button)
        {
            switch (button)
            {
                case MouseButton.Left: return OxyMouseButton.Left;
                case MouseButton.Middle: return OxyMouseButton.Middle;
                case MouseButton.Right: return OxyMouseButton.Right;
                case MouseButton.XButton1: return OxyMouseButton.XButton1;
                case MouseButton.XButton2: return OxyMouseButton.XButton2;
                default: return OxyMouseButton.None;
            }
        }
    }
}
