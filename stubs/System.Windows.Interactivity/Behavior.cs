// Stand-in for System.Windows.Interactivity's Behavior, written from the program's calls
// (Caliburn/RoutedEventTrigger.cs reads AssociatedObject of a behaviour it is attached to).
namespace System.Windows.Interactivity
{
    public abstract class Behavior : DependencyObject
    {
        public DependencyObject AssociatedObject { get; }
    }
}
