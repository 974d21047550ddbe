// Stand-in for System.Windows.Interactivity's TriggerBase and EventTriggerBase<T>, written from the
// program's calls (Caliburn/RoutedEventTrigger.cs: AssociatedObject, OnAttached, GetEventName,
// OnEvent): a trigger attached to an element runs its actions when its event fires.
using System.Reflection;
using System.Windows.Markup;

namespace System.Windows.Interactivity
{
    [ContentProperty("Actions")]
    public abstract class TriggerBase : DependencyObject
    {
        protected TriggerBase()
        {
            Actions = new TriggerActionCollection(this);
        }

        public DependencyObject AssociatedObject { get; private set; }

        public TriggerActionCollection Actions { get; private set; }

        public void Attach(DependencyObject associatedObject)
        {
            AssociatedObject = associatedObject;
            foreach (var action in Actions)
            {
                action.AssociatedObject = associatedObject;
            }
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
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
    /// A trigger that fires on an event of its element. By default it listens to the CLR event
    /// that GetEventName names; a subclass may hook the event itself in OnAttached.
    /// </summary>
    public abstract class EventTriggerBase<T> : TriggerBase where T : class
    {
        private Delegate handler;
        private EventInfo hooked;

        protected abstract string GetEventName();

        protected virtual void OnEvent(EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }

        protected override void OnAttached()
        {
            hooked = AssociatedObject.GetType().GetEvent(GetEventName());
            if (hooked == null)
            {
                throw new ArgumentException("Event " + GetEventName() + " not found on " + AssociatedObject.GetType().Name);
            }
            var fire = typeof(EventTriggerBase<T>).GetMethod("Fire", BindingFlags.NonPublic | BindingFlags.Instance);
            handler = Delegate.CreateDelegate(hooked.EventHandlerType, this, fire);
            hooked.AddEventHandler(AssociatedObject, handler);
        }

        protected override void OnDetaching()
        {
            if (hooked != null)
            {
                hooked.RemoveEventHandler(AssociatedObject, handler);
                hooked = null;
            }
        }

        private void Fire(object sender, EventArgs e)
        {
            OnEvent(e);
        }
    }
}
