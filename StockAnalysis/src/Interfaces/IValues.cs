namespace StockAnalysis.Interfaces
{
    using System.Collections.Generic;

    using StockAnalysis.Core;

    /// <summary>
    ///     Vnitřní abstrakce sady hodnot.
    /// </summary>
    public interface IValues : IPlot, IEnumerable<double>
    {
        /// <summary>
        /// Typ série.
        /// </summary>
        SeriesType SeriesType { get; }
        /// <summary>
        /// Cílový výstup.
        /// </summary>
        ValuesOut Output { get; }
        /// <summary>
        ///     Popis.
        /// </summary>
        string Desc { get; }
        /// <summary>
        /// Logická úroveň vykreslení.
        /// </summary>
        int Layer { get; }
        /// <summary>
        /// Hodnota v daném indexu.
        /// </summary>
        /// <param name="index">Index hodnoty.</param>
        /// <returns>Hodnota na indexu.</returns>
        double this[int index] { get; set; }
        /// <summary>
        /// Aktualizuje <see cref="Desc"/>.
        /// </summary>
        /// <param name="args">Proměnlivý počet argumentů.</param>
        void UpdateDesc(params object[] args);
        /// <summary>
        /// Vyčistí sadu vyplí danou hodnotou.
        /// </summary>
        void Clear(double value = double.NaN);
    }
}
