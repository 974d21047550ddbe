/*
 * Base for indicators computed from a data set. Subclasses fill PointSets, one array of values per
 * plotted line, and recompute those arrays in GenerateData. GetInstance creates an indicator by
 * name through the registry in Def.
 */
namespace StockAnalysis.Core
{
    using System;
    using Helper;
    using Interfaces;

    public abstract class Indicator<T> where T : IData
    {
        public PointSet[] PointSets { get; protected set; }
        public IDataSet<T> Parent { get; private set; }
        public bool SeparatePlot { get; private set; }
        public string Description { get; set; }

        protected Indicator(IDataSet<T> parent, bool separatePlot)
        {
            SeparatePlot = separatePlot;
            Parent = parent;
        }

        public abstract void GenerateData();

        /// <summary>
        /// Zeroes every value of every set. PointSets must be assigned before this runs, which MACD
        /// does in its constructor before calling GenerateData.
        /// </summary>
        protected void ClearPoints()
        {
            foreach (var set in PointSets)
            {
                set.Values.Clear();
            }
        }

        public static Indicator<T> GetInstance(string indicator, IDataSet<T> dataSet)
        {
            // Throws KeyNotFoundException when the name is not registered in Def.Indicators.
            var ind = Def.Indicators[indicator].MakeGenericType(typeof(T));
            return (Indicator<T>)Activator.CreateInstance(ind, dataSet);
        }

    }

}
