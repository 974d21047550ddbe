namespace StockAnalysis.Interfaces
{
    using StockAnalysis.Tools;

    /// <summary>
    ///     Vnitřní abstrakce vykreslení.
    /// </summary>
    public interface IPlot
    {
        /// <summary>
        /// Barva.
        /// </summary>
        KnownColor Color { get; set; }
        /// <summary>
        ///     Název.
        /// </summary>
        string Name { get; }
    }
}
