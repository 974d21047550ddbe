namespace StockAnalysis.Core
{
    using System.ComponentModel;

    /// <summary>
    /// Určuje časovou kalibraci cenových dat.
    /// </summary>
    public enum DataTick
    {
        /// <summary>
        /// Den.
        /// </summary>
        [Description("Den")]
        Day = 1,
        /// <summary>
        /// Týden.
        /// </summary>
        [Description("Týden")]
        Week = 7,
        /// <summary>
        /// Měsíc.
        /// </summary>
        [Description("Měsíc")]
        Month = 31
    }
}
