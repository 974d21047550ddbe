namespace StockAnalysis.Tools
{
    /// <summary>
    ///     Typ zpráva.
    /// </summary>
    public enum MsgType
    {
        /// <summary>
        ///     Informace.
        /// </summary>
        Info,

        /// <summary>
        ///     Varování.
        /// </summary>
        Alert,

        /// <summary>
        ///     Výjimka.
        /// </summary>
        Error
    }
}
