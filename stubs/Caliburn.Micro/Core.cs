// Stand-in for Caliburn.Micro, written from the program's calls (not from Caliburn's sources):
// PropertyChangedBase, Screen and BindableCollection<T>, whose changes are raised on the UI thread.
// This part uses no WPF type, so that it also runs where there is no WPF (the tests under Mono).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Caliburn.Micro
{
    /// <summary>
    /// Where changes and published messages run. BootstrapperBase.Initialize points both at
    /// Application.Current's dispatcher; with no application the actions run directly.
    /// </summary>
    internal static class UIThread
    {
        /// <summary>
        /// Runs the action on the UI thread and returns when it has run.
        /// </summary>
        internal static Action<Action> Run = action => action();

        /// <summary>
        /// Queues the action on the UI thread.
        /// </summary>
        internal static Action<Action> Queue = action => action();

        /// <summary>
        /// Calls a method found by reflection; an exception it throws is passed on as it is.
        /// </summary>
        internal static object Call(MethodInfo method, object target, object[] arguments)
        {
            try
            {
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the property that the expression reads, as in
        /// NotifyOfPropertyChange(() => Search).
        /// </summary>
        public void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            var args = new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name);
            UIThread.Run(() => PropertyChanged?.Invoke(this, args));
        }
    }

    public class Screen : PropertyChangedBase
    {
        private string displayName;

        /// <summary>
        /// Set by WindowManager.ShowDialog while this screen's dialog is open: closes the dialog with
        /// the given result.
        /// </summary>
        internal Action<bool?> CloseView;

        public string DisplayName
        {
            get { return displayName; }
            set
            {
                displayName = value;
                NotifyOfPropertyChange(() => DisplayName);
            }
        }

        public object Parent { get; set; }

        /// <summary>
        /// Closes the dialog that shows this screen with the result; does nothing when none is open.
        /// </summary>
        public void TryClose(bool? dialogResult)
        {
            CloseView?.Invoke(dialogResult);
        }
    }

    /// <summary>
    /// An observable collection whose changes are made, and announced, on the UI thread.
    /// </summary>
    public class BindableCollection<T> : ObservableCollection<T>
    {
        public BindableCollection()
        {
        }

        public BindableCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        /// <summary>
        /// Tells the views to read every item again.
        /// </summary>
        public void Refresh()
        {
            UIThread.Run(() => OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)));
        }

        protected override void InsertItem(int index, T item)
        {
            UIThread.Run(() => base.InsertItem(index, item));
        }

        protected override void RemoveItem(int index)
        {
            UIThread.Run(() => base.RemoveItem(index));
        }

        protected override void ClearItems()
        {
            UIThread.Run(() => base.ClearItems());
        }
    }
}
