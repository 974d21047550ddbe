namespace StockAnalysis
{
    using System.Windows;
    using StockAnalysis.Caliburn;

    /// <summary>
    /// Application object: loads the resources that the code reads by key, then starts the
    /// bootstrapper, which shows the shell.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            // Keeps a number being typed ("0.") in the text boxes bound as they are typed, so the
            // settings dialogs accept decimal values.
            FrameworkCompatibilityPreferences.KeepTextBoxDisplaySynchronizedWithTextProperty = false;
            InitializeComponent();
            new AppBootstrapper();
        }
    }
}
