namespace StockAnalysis.Interfaces
{
    using System.Collections.Generic;

    using StockAnalysis.Core;

    /// <summary>
    /// Vnitřní abstrakce indikátoru.
    /// </summary>
    public interface IIndicator
    {
        /// <summary>
        /// Název.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Statistika.
        /// </summary>
        Stats Stats { get; }
        /// <summary>
        /// Soubor hodnot.
        /// </summary>
        IValues[] Values { get; }
        /// <summary>
        /// Soubor listovaných hodnot, tj. příslušících na <see cref="ValuesOut.Listed"/>.
        /// </summary>
        IEnumerable<IValues> ListedValues { get; }
    }
}
