/*
 * Fixed-length array of doubles for one output series, with its drawing metadata (series type,
 * output flags, layer, color) and a text description. Indicators fill it by index and the plot
 * enumerates it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StockAnalysis.Interfaces;
using StockAnalysis.Tools;

namespace StockAnalysis.Core
{
    public class Values : IValues
    {
        readonly double[] values;

        public Values(SeriesType series, string name, int length, ValuesOut output, KnownColor color, int layer)
        {
            Name = name;
            Color = color;
            Layer = layer;
            Output = output;
            SeriesType = series;
            // The length is fixed here; the indexer throws for any index outside 0 to length - 1.
            values = new double[length];
        }

        public SeriesType SeriesType { get; private set; }

        public ValuesOut Output { get; private set; }

        public string Name { get; private set; }

        public string Desc { get; private set; }

        public int Layer { get; private set; }

        public KnownColor Color { get; set; }

        public double this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }

        public void UpdateDesc(params object[] args)
        {
            // For example, UpdateDesc(12, 26) sets Desc to "12 - 26".
            Desc = string.Join(" - ", args);
        }

        public void Clear(double value)
        {
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = value;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<double> GetEnumerator()
        {
            // Enumerates every slot, including NaN ones, which lets callers test whether any real
            // value exists.
            return values.AsEnumerable().GetEnumerator();
        }
    }
}
