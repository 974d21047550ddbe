namespace StockAnalysis.Interfaces
{
    using StockAnalysis.Core;

    /// <summary>
    /// Vnitřní abstrakce souborů dat.
    /// </summary>
    public interface IDataSet
    {
        /// <summary>
        /// Dat.
        /// </summary>
        Data[] Data { get; }
        /// <summary>
        /// Typ série.
        /// </summary>
        SeriesType SeriesType { get; }
        /// <summary>
        /// Trh.
        /// </summary>
        IMarket Market { get; }
        /// <summary>
        /// Časová kalibrace dat.
        /// </summary>
        DataTick Tick { get; }
        /// <summary>
        /// Hodnota indikující, zda byla provedena úprava uzavíracích hodnot podle zpřesňujících dat.
        /// </summary>
        bool IsCloseAdjusted { get; }
        /// <summary>
        /// Nastaví zdroj dat.
        /// </summary>
        /// <param name="value">Požadovaný zdroj dat</param>
        void SetDataSource(DataSource value);
    }
}
