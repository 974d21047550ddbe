// Stand-in for Caliburn.Micro's window manager, written from the program's calls (not from
// Caliburn's sources; Indicator.ShowDialog and Stats.ShowDialog): shows a view model's window view
// as a dialog of the main window.
using System;
using System.Windows;

namespace Caliburn.Micro
{
    public interface IWindowManager
    {
        bool? ShowDialog(object rootModel);
    }

    public class WindowManager : IWindowManager
    {
        /// <summary>
        /// Shows the model's view, owned by the main window, until the user or the screen's
        /// TryClose closes it, and returns its dialog result.
        /// </summary>
        public bool? ShowDialog(object rootModel)
        {
            Window window = CreateWindow(rootModel);
            window.Owner = Application.Current.MainWindow;

            var screen = rootModel as Screen;
            if (screen != null)
            {
                screen.CloseView = result =>
                {
                    if (result == null)
                        window.Close();
                    else
                        window.DialogResult = result;
                };
            }

            try
            {
                return window.ShowDialog();
            }
            finally
            {
                if (screen != null)
                    screen.CloseView = null;
            }
        }

        /// <summary>
        /// Locates and binds the model's view, which must be a Window.
        /// </summary>
        internal static Window CreateWindow(object model)
        {
            var window = ViewLocator.LocateForModel(model) as Window;
            if (window == null)
            {
                throw new InvalidOperationException("No window view found for " + model.GetType().FullName + ".");
            }

            ViewModelBinder.Bind(model, window);
            return window;
        }
    }
}
