namespace StockAnalysis.Interfaces
{
    using StockAnalysis.Core;

    /// <summary>
    /// AVnitřní bstrakce trhu.
    /// </summary>
    public interface IMarket
    {
        /// <summary>
        /// Burza.
        /// </summary>
        string Exchange { get; }
        /// <summary>
        /// Název.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Symbol.
        /// </summary>
        string Symbol { get; }
        /// <summary>
        /// Typ trhu.
        /// </summary>
        MarketType Type { get; }
    }
}
