namespace StockAnalysis.Core
{
    using System;

    /// <summary>
    /// Určuje cíl pro výstup hodnot.
    /// </summary>
    [Flags]
    public enum ValuesOut
    {
        /// <summary>
        /// Bez danných cílů.
        /// </summary>
        None = 1,
        /// <summary>
        /// Cíl seznam v GUI.
        /// </summary>
        Listed = 2,
        /// <summary>
        /// Cíl exportní CSV soubor.
        /// </summary>
        Export = 4,
        /// <summary>
        /// Cíl hlavní graf.
        /// </summary>
        MainPlot = 8,
    }
}
