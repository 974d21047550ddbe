namespace StockAnalysis.Caliburn
{
    /// <summary>
    /// The main window's view model: the root that the bootstrapper shows and the parent of the
    /// dialogs.
    /// </summary>
    public interface IShell
    {
    }
}
