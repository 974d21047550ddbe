namespace StockAnalysis.Core
{
    using System.ComponentModel;

    /// <summary>
    /// Určuje typ signalizace.
    /// </summary>
    public enum SignalType
    {
        /// <summary>
        /// Nákup.
        /// </summary>
        [Description("Nákup")]
        Buy,
        /// <summary>
        /// Prodej.
        /// </summary>
        [Description("Prodej")]
        Sell,
        /// <summary>
        /// Omezení časovým rámcem.
        /// </summary>
        [Description("Časový rámec")]
        Frame,
        /// <summary>
        /// Omezení potenciálním ziskem.
        /// </summary>
        [Description("Omezení zisku")]
        ProfitLimit,
        /// <summary>
        /// Omezení potenciální ztrátou.
        /// </summary>
        [Description("Omezení ztráty")]
        LossLimit
    }
}
