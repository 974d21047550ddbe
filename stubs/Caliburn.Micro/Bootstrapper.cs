// Stand-in for Caliburn.Micro's BootstrapperBase, written from the program's calls (not from
// Caliburn's sources; see Caliburn/AppBootstrapper.cs): starts the runtime when the application
// starts and shows the root view model's view as the main window.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Caliburn.Micro
{
    public abstract class BootstrapperBase
    {
        /// <summary>
        /// Runs UI-thread work on the application's dispatcher from now on, and when the
        /// application starts: Configure, the IoC entries, then OnStartup.
        /// </summary>
        protected void Initialize()
        {
            Application application = Application.Current;
            var dispatcher = application.Dispatcher;

            UIThread.Run = action =>
            {
                if (dispatcher.CheckAccess())
                    action();
                else
                    dispatcher.Invoke(action);
            };
            UIThread.Queue = action => dispatcher.BeginInvoke(action);

            application.Startup += (sender, e) =>
            {
                Configure();
                IoC.GetInstance = GetInstance;
                IoC.GetAllInstances = GetAllInstances;
                IoC.BuildUp = BuildUp;
                OnStartup(sender, e);
            };
        }

        protected abstract void Configure();

        protected abstract object GetInstance(Type service, string key);

        protected abstract IEnumerable<object> GetAllInstances(Type service);

        protected abstract void BuildUp(object instance);

        protected abstract void OnStartup(object sender, StartupEventArgs e);

        /// <summary>
        /// Shows the view of IoC.Get&lt;TViewModel&gt;(), a Window, as the main window.
        /// </summary>
        protected void DisplayRootViewFor<TViewModel>()
        {
            Window window = WindowManager.CreateWindow(IoC.Get<TViewModel>());
            Application.Current.MainWindow = window;
            window.Show();
        }
    }
}
