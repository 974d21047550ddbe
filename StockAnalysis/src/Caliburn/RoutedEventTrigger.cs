/*
 * Lets an interactivity trigger fire on a WPF routed event. When attached, it finds the
 * FrameworkElement behind its associated object, or behind the behavior it is attached to. It then
 * subscribes that element to RoutedEvent and forwards each raise to the base trigger's OnEvent, so
 * the trigger's actions run.
 */
using System;
using System.Windows;

namespace StockAnalysis.Caliburn
{
	public class RoutedEventTrigger : System.Windows.Interactivity.EventTriggerBase<DependencyObject>
    {
        public RoutedEvent RoutedEvent { get; set; }

        protected override void OnAttached()
        {
            var behavior = AssociatedObject as System.Windows.Interactivity.Behavior;
            FrameworkElement associatedElement = AssociatedObject as FrameworkElement;

            if (behavior != null)
            {
                associatedElement = behavior.AssociatedObject as FrameworkElement;
            }

            if (associatedElement == null)
            {
                throw new ArgumentException("Routed Event trigger can only be associated to framework elements");
            }

            // When RoutedEvent is null, no handler is added and the trigger never fires.
            if (RoutedEvent != null)
            {
                associatedElement.AddHandler(RoutedEvent, new RoutedEventHandler(OnRoutedEvent));
            }
        }

		protected override string GetEventName()
		{
			return RoutedEvent.Name;
		}

        private void OnRoutedEvent(object sender, RoutedEventArgs args)
        {
            base.OnEvent(args);
        }
	}
}
