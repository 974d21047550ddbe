namespace StockAnalysis.Tools
{
    /// <summary>
    ///     Typ události.
    /// </summary>
    public enum EventType
    {
        /// <summary>
        ///     Přidání.
        /// </summary>
        Add,

        /// <summary>
        ///     Odebrání.
        /// </summary>
        Del,
        
        /// <summary>
        ///     Aktualizace.
        /// </summary>
        Refresh,

        /// <summary>
        ///     změna.
        /// </summary>
        Change,

        /// <summary>
        ///     Začátek čekání.
        /// </summary>
        StartWait,

        /// <summary>
        ///     Konec čekání.
        /// </summary>
        StopWait
    }
}
