namespace StockAnalysis.DataSources
{
    using StockAnalysis.Core;

    using CsvHelper.Configuration;

    /// <summary>
    /// Maps CSV columns by position, not by header name: date, open, high, low, close, volume and
    /// adjusted close are read from columns 0 through 6.
    /// </summary>
    public class YahooDataMap : CsvClassMap<Data>
    {

        public YahooDataMap()
        {
            Map(d => d.Date).Index(0);
            Map(d => d.Open).Index(1);
            Map(d => d.High).Index(2);
            Map(d => d.Low).Index(3);
            Map(d => d.Close).Index(4);
            Map(d => d.Volume).Index(5);
            Map(d => d.AdjClose).Index(6);
        }

    }

}
