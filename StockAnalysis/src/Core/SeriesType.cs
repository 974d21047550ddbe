namespace StockAnalysis.Core
{
    using System.ComponentModel;

    /// <summary>
    /// Určuje způsob vykreslení hodnot.
    /// </summary>
    public enum SeriesType
    {
        /// <summary>
        /// Lineární.
        /// </summary>
        [Description("Lineární")]
        Line, 
        /// <summary>
        /// Plošný.
        /// </summary>
        [Description("Plošný")]
        Area,
        /// <summary>
        /// Svíčkový.
        /// </summary>
        [Description("Svíčkový")]
        Candle
    }
}
