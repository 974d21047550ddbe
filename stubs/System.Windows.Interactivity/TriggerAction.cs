// Stand-in for System.Windows.Interactivity's TriggerAction, written from the program's calls:
// what a trigger runs when it fires (RoutedEventTrigger.OnEvent).
namespace System.Windows.Interactivity
{
    public abstract class TriggerAction : DependencyObject
    {
        protected internal abstract void Invoke(object parameter);
    }
}
