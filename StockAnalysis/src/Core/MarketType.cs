namespace StockAnalysis.Core
{
    using System.ComponentModel;

    /// <summary>
    /// Určuje typ trhu.
    /// </summary>
    public enum MarketType
    {
        /// <summary>
        /// Akcie.
        /// </summary>
        [Description("Akcie")]
        Equity, 
        /// <summary>
        /// Fond.
        /// </summary>
        [Description("Fond")]
        Fund, 
        /// <summary>
        /// Burzovně obchodované fondy (<see cref="Fund"/>).
        /// </summary>
        [Description("ETF")]
        Etf, 
        /// <summary>
        /// Index.
        /// </summary>
        [Description("Index")]
        Index, 
        /// <summary>
        /// Komodita.
        /// </summary>
        [Description("Komodita")]
        Futures,
        /// <summary>
        /// Měna.
        /// </summary>
        [Description("Měna")]
        Currency, 
        /// <summary>
        /// Fond peněžního trhu
        /// </summary>
        [Description("MMF")]
        MoneyMarket,
    }
}
