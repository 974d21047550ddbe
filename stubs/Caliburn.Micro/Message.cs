// Stand-in for Caliburn.Micro's Message.Attach and ActionExecutionContext, written from the
// program's calls and views (not from Caliburn's sources): "[Event E] = [Action M(args)]" in XAML
// calls the view model's method M when the element's event E fires.
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;

namespace Caliburn.Micro
{
    /// <summary>
    /// What an action gets as $executionContext: the event's arguments and the element that raised it.
    /// </summary>
    public class ActionExecutionContext
    {
        public EventArgs EventArgs { get; internal set; }

        public FrameworkElement Source { get; internal set; }
    }

    public static class Message
    {
        /// <summary>
        /// "[Event E] = [Action M(p1, p2)]". A parameter is $source, $executionContext or
        /// $dataContext.
        /// </summary>
        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached(
            "Attach", typeof(string), typeof(Message), new PropertyMetadata(null, OnAttachChanged));

        private static readonly Regex Pattern = new Regex(
            @"^\s*\[\s*Event\s+(\w+)\s*\]\s*=\s*\[\s*Action\s+(\w+)\s*(?:\((.*)\))?\s*\]\s*$");

        public static string GetAttach(DependencyObject d)
        {
            return (string)d.GetValue(AttachProperty);
        }

        public static void SetAttach(DependencyObject d, string value)
        {
            d.SetValue(AttachProperty, value);
        }

        private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Match match = Pattern.Match((string)e.NewValue ?? "");
            if (!match.Success)
            {
                throw new FormatException("Message.Attach: cannot read \"" + e.NewValue + "\".");
            }

            string[] parameters = match.Groups[3].Value.Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToArray();
            AddAction((FrameworkElement)d, match.Groups[1].Value, match.Groups[2].Value, parameters);
        }

        /// <summary>
        /// Calls the method with the parameters each time the element's event fires.
        /// </summary>
        internal static void AddAction(FrameworkElement element, string eventName, string methodName, string[] parameters)
        {
            EventInfo info = element.GetType().GetEvent(eventName);
            if (info == null)
            {
                throw new InvalidOperationException(element.GetType().Name + " has no event " + eventName + ".");
            }

            var action = new Handler(element, methodName, parameters);
            MethodInfo onEvent = typeof(Handler).GetMethod(nameof(Handler.OnEvent));
            info.AddEventHandler(element, Delegate.CreateDelegate(info.EventHandlerType, action, onEvent));
        }

        private sealed class Handler
        {
            private readonly FrameworkElement source;
            private readonly string methodName;
            private readonly string[] parameters;

            public Handler(FrameworkElement source, string methodName, string[] parameters)
            {
                this.source = source;
                this.methodName = methodName;
                this.parameters = parameters;
            }

            /// <summary>
            /// The target is the nearest DataContext, from the element up, that has the method with
            /// as many parameters as the message gives.
            /// </summary>
            public void OnEvent(object sender, EventArgs e)
            {
                var context = new ActionExecutionContext { EventArgs = e, Source = source };

                for (DependencyObject d = source; d != null; d = Parent(d))
                {
                    object target = (d as FrameworkElement)?.DataContext;
                    MethodInfo method = target?.GetType().GetMethods()
                        .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == parameters.Length);
                    if (method != null)
                    {
                        object[] arguments = parameters.Select(p => Value(p, context)).ToArray();
                        UIThread.Call(method, target, arguments);
                        return;
                    }
                }
                throw new InvalidOperationException("No target found for method " + methodName + ".");
            }

            private static object Value(string parameter, ActionExecutionContext context)
            {
                switch (parameter.ToLowerInvariant())
                {
                    case "$source":
                        return context.Source;
                    case "$executioncontext":
                        return context;
                    case "$datacontext":
                        return context.Source.DataContext;
                }
                throw new FormatException("Message.Attach: unknown parameter " + parameter + ".");
            }

            private static DependencyObject Parent(DependencyObject d)
            {
                return (d is Visual ? VisualTreeHelper.GetParent(d) : null) ?? LogicalTreeHelper.GetParent(d);
            }
        }
    }
}
