namespace StockAnalysis.Plot
{
    using OxyPlot.Axes;

    /// <summary>
    /// Plots indicator series and can follow another plot's horizontal axis. While synchronized, it
    /// copies that axis's visible range on every change and blocks its own zoom and pan. Turning
    /// synchronization off detaches the handler and restores free navigation.
    /// </summary>
    public class IndicatorPlot : StockPlot
    {
        private Axis syncAxis;

        public bool IsSynchronized { get; private set; }

        public IndicatorPlot() : base(false)
        {

        }

        // Changes view relative to another plot (synchronize)
        public void ToggleMasterView(StockPlot plot)
        {
            // Enable master plot functionality
            if (IsSynchronized = !IsSynchronized)
            {
                // The condition above flips the flag and tests its new value, so calls alternate
                // between attaching and detaching. The same plot must be passed each time, or the
                // handler stays attached to the first plot.
                plot.Axes[0].AxisChanged += SyncView;

                Axes[0].IsZoomEnabled = false;
                Axes[0].IsPanEnabled = false;

                // Copies the master's current range at once instead of waiting for its next
                // change.
                SyncView(plot.Axes[0], null);
            }
            else
            {
                plot.Axes[0].AxisChanged -= SyncView;

                Axes[0].IsZoomEnabled = true;
                Axes[0].IsPanEnabled = true;

                SetHorizontalBounds();
            }

        }

        private void SyncView(object sender, AxisChangedEventArgs e)
        {
            syncAxis = sender as Axis;
            Axes[0].Minimum = syncAxis.ActualMinimum;
            Axes[0].Maximum = syncAxis.ActualMaximum;
            DefaultView();
        }
    }
}
