/*
 * Helpers for Caliburn.Micro: a window manager resolved once from the IoC container, conversion of
 * any sequence into a BindableCollection, and two Async wrappers. The wrappers run work as a
 * started task while publishing StartWait before and StopWait after it on the UI thread.
 */
using Caliburn.Micro;
using StockAnalysis.Tools;
using System;
using System.Threading.Tasks;

namespace StockAnalysis.Caliburn
{
    public static class CaliburnExt
    {
        /// <summary>
        /// Resolved during type initialization, so IoC must already be configured the first time
        /// this class is used.
        /// </summary>
        public static readonly IWindowManager WindowManager = IoC.Get<IWindowManager>();

        public static BindableCollection<T> ToBindable<T>(this System.Collections.Generic.IEnumerable<T> collection)
        {
            // A null sequence yields an empty collection rather than an exception.
            if (collection != null) return new BindableCollection<T>(collection);
            return new BindableCollection<T>();
        }

        /// <summary>
        /// Publishes StartWait before the work and StopWait after it on the UI thread, also when
        /// the function throws.
        /// </summary>
        public static async Task<T> Async<T>(Func<T> function, IEventAggregator events)
        {
            events.PublishOnUIThread(new EventDesc<T>(default(T), EventType.StartWait));
            try
            {
                return await Task<T>.Factory.StartNew(function);
            }
            finally
            {
                events.PublishOnUIThread(new EventDesc<T>(default(T), EventType.StopWait));
            }
        }

        /// <summary>
        /// Brackets the action the same way as the function overload; T only types the EventDesc,
        /// whose payload is default(T).
        /// </summary>
        public static async Task Async<T>(this Action action, IEventAggregator events)
        {
            events.PublishOnUIThread(new EventDesc<T>(default(T), EventType.StartWait));
            try
            {
                await Task.Factory.StartNew(action);
            }
            finally
            {
                events.PublishOnUIThread(new EventDesc<T>(default(T), EventType.StopWait));
            }
        }
    }
}
