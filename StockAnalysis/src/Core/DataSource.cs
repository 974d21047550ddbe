namespace StockAnalysis.Core
{
    using System.ComponentModel;

    /// <summary>
    /// Určuje typ vstupních cenových dat.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Otevírací.
        /// </summary>
        [Description("Otevírací")]
        Open, 
        /// <summary>
        /// Nejvyšší.
        /// </summary>
        [Description("Nejvyšší")]
        High, 
        /// <summary>
        /// Nejnišší.
        /// </summary>
        [Description("Nejnišší")]
        Low, 
        /// <summary>
        /// Uzavírací.
        /// </summary>
        [Description("Uzavírací")]
        Close, 
        /// <summary>
        /// Objem.
        /// </summary>
        [Description("Objem")]
        Volume, 
    }
}
