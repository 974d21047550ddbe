// Stand-in for Caliburn.Micro's event aggregator, written from the program's calls (not from
// Caliburn's sources): subscribers receive each published message through the IHandle<T>
// interfaces they implement, on the UI thread.
using System;
using System.Collections.Generic;

namespace Caliburn.Micro
{
    public interface IHandle<TMessage>
    {
        void Handle(TMessage message);
    }

    public interface IEventAggregator
    {
        void Subscribe(object subscriber);

        /// <summary>
        /// Runs the handlers on the UI thread and returns after they have run.
        /// </summary>
        void PublishOnUIThread(object message);

        /// <summary>
        /// Queues the handlers on the UI thread and returns at once.
        /// </summary>
        void BeginPublishOnUIThread(object message);
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly List<object> subscribers = new List<object>();

        public void Subscribe(object subscriber)
        {
            lock (subscribers)
            {
                if (!subscribers.Contains(subscriber))
                {
                    subscribers.Add(subscriber);
                }
            }
        }

        public void PublishOnUIThread(object message)
        {
            UIThread.Run(() => Publish(message));
        }

        public void BeginPublishOnUIThread(object message)
        {
            UIThread.Queue(() => Publish(message));
        }

        /// <summary>
        /// Calls Handle of every IHandle<T> of every subscriber whose T the message is.
        /// </summary>
        private void Publish(object message)
        {
            object[] targets;
            lock (subscribers)
            {
                targets = subscribers.ToArray();
            }

            foreach (object target in targets)
            {
                foreach (Type handler in target.GetType().GetInterfaces())
                {
                    if (handler.IsGenericType && handler.GetGenericTypeDefinition() == typeof(IHandle<>)
                        && handler.GetGenericArguments()[0].IsInstanceOfType(message))
                    {
                        UIThread.Call(handler.GetMethod("Handle"), target, new[] { message });
                    }
                }
            }
        }
    }
}
