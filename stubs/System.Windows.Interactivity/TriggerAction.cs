// Stand-in for System.Windows.Interactivity's TriggerAction, written from the program's calls:
// what a trigger runs when it fires (RoutedEventTrigger.OnEvent).
using System.Collections.ObjectModel;

namespace System.Windows.Interactivity
{
    public abstract class TriggerAction : DependencyObject
    {
        public DependencyObject AssociatedObject { get; internal set; }

        protected internal abstract void Invoke(object parameter);
    }

    /// <summary>
    /// A trigger's actions; each one added is attached to the trigger's element.
    /// </summary>
    public class TriggerActionCollection : Collection<TriggerAction>
    {
        private readonly TriggerBase owner;

        internal TriggerActionCollection(TriggerBase owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, TriggerAction item)
        {
            item.AssociatedObject = owner.AssociatedObject;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].AssociatedObject = null;
            base.RemoveItem(index);
        }
    }
}
