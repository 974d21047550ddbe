/*
 * Holds one market's price series for a given tick, with duplicates removed and sorted by date. It
 * keeps the derived state in step: the Indicators built on it, the price field being plotted, and
 * whether closes are adjusted. ChangeClose and SetDataSource rewrite the shared Data array in
 * place through static Data helpers.
 */
using StockAnalysis.Interfaces;
using StockAnalysis.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace StockAnalysis.Core
{
    public class DataSet : IDataPlot, IDataSet, IPlot
    {
        /// <summary>
        /// Shared by every SetDataSource call so each compiled lambda takes a Data parameter.
        /// </summary>
        private static readonly ParameterExpression ParamExp = Expression.Parameter(typeof(Data));

        public DataSet(IEnumerable<Data> data, IMarket market, DataTick tick)
        {
            // Distinct runs before sorting, so FromDate and ToDate read the earliest and latest
            // entries; an empty input makes First throw.
            Data = data.Distinct(new Data.Comparer()).OrderBy(d => d.Date).ToArray();
            FromDate = Data.First().Date;
            ToDate = Data.Last().Date;
            Market = market;
            Tick = tick;
            Indicators = new Indicators(this);
            SetDataSource(DataSource.Close);
            Color = KnownColor.GetRandom();
        }

        public Indicators Indicators { get; private set; }
        public DataSource DataSource { get; private set; }
        public bool IsCloseAdjusted { get; private set; }
        public DateTime FromDate { get; private set; }
        public DateTime ToDate { get; private set; }
        public IMarket Market { get; private set; }
        public DataTick Tick { get; private set; }
        public Data[] Data { get; private set; }
        public SeriesType SeriesType { get; set; }
        public KnownColor Color { get; set; }
        public string Name => Market.Symbol;

        public async Task ChangeClose(Func<Action, Task> async, bool? adjusted = null)
        {
            // A null argument toggles the current state; passing true when already adjusted
            // changes nothing and skips the indicator update.
            var adjust = adjusted == null ? !IsCloseAdjusted : (bool)adjusted;
            if (IsCloseAdjusted != adjust)
            {
                Core.Data.ChangeClose(Data, adjust);
                IsCloseAdjusted = adjust;
                await Indicators.Update(async);
            }
        }

        public void SetDataSource(DataSource value)
        {
            // Builds d => d.<value name> at runtime, so each DataSource member name must match a
            // double property of Data, or Expression.Property throws.
            var member = Expression.Property(ParamExp, value.ToString());
            var lambda = Expression.Lambda<Func<Data, double>>(member, ParamExp);
            var func = lambda.Compile();
            Core.Data.SetDataSource(Data, func);
            DataSource = value;
        }
    }
}
