/*
 * Caliburn.Micro bootstrapper that registers the application's services in a SimpleContainer and
 * opens the shell window at startup. The constructor's Initialize call makes Caliburn run
 * Configure, which fills the container. The resolution overrides only forward to that container.
 */
using System.Collections.Generic;
using System.Windows;
using Caliburn.Micro;
using StockAnalysis.ViewModels;

namespace StockAnalysis.Caliburn
{
    public class AppBootstrapper : BootstrapperBase
    {
        SimpleContainer container;

        public AppBootstrapper()
        {
            Initialize();
        }

        protected override void Configure()
        {
            container = new SimpleContainer();

            // Singletons, so every resolution of these interfaces returns one shared instance and
            // all view models use the same window manager and event aggregator.
            container.Singleton<IWindowManager, WindowManager>();
            container.Singleton<IEventAggregator, EventAggregator>();

            container.Singleton<IShell, ShellViewModel>();

            // Lets a view model such as MacdViewModel in the Dialogs namespace find its MacdView
            // in StockAnalysis.Views.Dialogs.
            ViewLocator.AddNamespaceMapping("StockAnalysis.ViewModels.Dialogs", "StockAnalysis.Views.Dialogs", "View");
        }

        protected override object GetInstance(System.Type service, string key)
        {
            object instance = container.GetInstance(service, key);
            if (instance != null)
            {
                return instance;
            }
            // A null from the container becomes an exception, so a missing registration fails here
            // rather than later as a null reference.
            throw new System.InvalidOperationException("Could not locate any instances.");
        }

        protected override IEnumerable<object> GetAllInstances(System.Type service)
        {
            return container.GetAllInstances(service);
        }

        protected override void BuildUp(object instance)
        {
            container.BuildUp(instance);
        }

        protected override void OnStartup(object sender, StartupEventArgs e)
        {
            DisplayRootViewFor<IShell>();
        }
    }
}
