/*
 * Computes MACD for a data set. The fast and slow exponential averages of each bar's mapped value
 * are subtracted to give the MACD line. An exponential average of that line gives the signal, and
 * MACD minus signal gives the divergence. The constructor builds the three series and fills them
 * at once, and setting any period recomputes everything. Bars that come before enough history
 * exists are NaN, so the plot leaves them empty.
 */
namespace StockAnalysis.Indicators
{

    using StockAnalysis.Core;
    using StockAnalysis.Interfaces;

    public class MACD<T> : Indicator<T> where T : IData
    {

        private int _fastPeriod = 12;
        private int _slowPeriod = 26;
        private int _signalSmoothing = 9;

        public MACD(IDataSet<T> dataSet) : base(dataSet, true)
        {
            PointSets = new PointSet[]
            {
                new PointSet("MACD", SeriesType.Line, Parent.Data.Count),
                new PointSet("MACD - signál", SeriesType.Line, Parent.Data.Count),
                new PointSet("MACD - divergence", SeriesType.Line, Parent.Data.Count)
            };

            GenerateData();
        }

        public override void GenerateData()
        {
            Description = string.Format("[{0},{1},{2}]", _fastPeriod, _slowPeriod, _signalSmoothing);

            ClearPoints();

            // The first point uses SMA. Data shorter than a period never reaches that average, so
            // only the bars there are read.
            double[] prevEMA = new double[]
            {
                this.SMA(0, System.Math.Min(_fastPeriod, Parent.Data.Count)),
                this.SMA(0, System.Math.Min(_slowPeriod, Parent.Data.Count)),
                this.SMA(0, System.Math.Min(_signalSmoothing, Parent.Data.Count))
            };

            // Uses the smoothing factor 2 / (period + 1). With the default periods, 12 gives 2/13
            // ≈ 0.154, 26 gives 2/27 ≈ 0.074 and 9 gives 0.2.
            double[] k = {
                2.0 / (_fastPeriod + 1),
                2.0 / (_slowPeriod + 1),
                2.0 / (_signalSmoothing + 1) };

            // Sets the bar where the signal average is seeded, 26 + 9 - 1 = 34 with defaults. MACD
            // values exist from bar slowPeriod on, so nine of them (bars 26 to 34) are available
            // by then.
            int div = _slowPeriod + _signalSmoothing - 1;
            T data = default(T);
            for (int i = 0; i < Parent.Data.Count; i++)
            {
                data = Parent.Data[i];
                // Calculate fast EMA - Faster line
                if (i >= _fastPeriod)
                    prevEMA[0] = this.EMA(data, k[0], prevEMA[0]);

                // The slow average continues from the simple average of bars 0 to slowPeriod - 1.
                // The fast average has been updating since bar fastPeriod, so both averages are
                // current here.
                if (i >= _slowPeriod)
                {
                    // Calculate slow EMA
                    prevEMA[1] = this.EMA(data, k[1], prevEMA[1]);
                    // Calculate MACD
                    PointSets[0].Values[i] = prevEMA[0] - prevEMA[1];

                    if (i > div)
                    {
                        // Calculate signal
                        prevEMA[2] = IndicatorEx.EMA(PointSets[0].Values[i], k[2], prevEMA[2]);
                        PointSets[1].Values[i] = prevEMA[2];
                        PointSets[2].Values[i] = PointSets[0].Values[i] - prevEMA[2];
                    }
                    else
                    {
                        if (i == div)
                        {
                            // Seeds the signal average with the simple average of the MACD values
                            // at bars slowPeriod through div, which is bars 26 to 34 with
                            // defaults. Signal and divergence therefore start at bar div + 1.
                            prevEMA[2] = IndicatorEx.SMA(PointSets[0].Values, _slowPeriod, div - _slowPeriod + 1);
                        }
                        PointSets[1].Values[i] = double.NaN;
                        PointSets[2].Values[i] = double.NaN;
                    }
                }
                else
                {
                    // Until slowPeriod bars exist, there is no MACD value, so all three series are
                    // NaN.
                    PointSets[0].Values[i] = PointSets[1].Values[i] = PointSets[2].Values[i] = double.NaN;
                }
            }
        }

        public int FastPeriod
        {
            get { return _fastPeriod; }
            // Recomputes immediately on every set. PointSets are not resized, so they keep the bar
            // count from construction.
            set { _fastPeriod = value; GenerateData(); }
        }

        public int SlowPeriod
        {
            get { return _slowPeriod; }
            set { _slowPeriod = value; GenerateData(); }
        }

        public int SignalSmoothing
        {
            get { return _signalSmoothing; }
            set { _signalSmoothing = value; GenerateData(); }
        }
    }

}
