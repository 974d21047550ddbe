// Stand-in for System.Windows.Interactivity's TriggerBase and EventTriggerBase<T>, written from the
// program's calls (Caliburn/RoutedEventTrigger.cs: AssociatedObject, OnAttached, GetEventName,
// OnEvent): a trigger runs its actions when its event fires.
using System.Collections.ObjectModel;
using System.Windows.Markup;

namespace System.Windows.Interactivity
{
    [ContentProperty("Actions")]
    public abstract class TriggerBase : DependencyObject
    {
        public DependencyObject AssociatedObject { get; }

        public Collection<TriggerAction> Actions { get; } = new Collection<TriggerAction>();

        protected virtual void OnAttached()
        {
        }

        protected void InvokeActions(object parameter)
        {
            foreach (var action in Actions)
            {
                action.Invoke(parameter);
            }
        }
    }

    /// <summary>
    /// A trigger that fires on the event that GetEventName names.
    /// </summary>
    public abstract class EventTriggerBase<T> : TriggerBase where T : class
    {
        protected abstract string GetEventName();

        protected virtual void OnEvent(EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }
    }
}
