// Stand-in for Caliburn.Micro's view location and binding by name, written from the program's
// calls and views (not from Caliburn's sources): a view model finds its view by name, and the view's
// named elements are joined to the view model's members of the same name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Caliburn.Micro
{
    public static class ViewLocator
    {
        private static readonly List<(string Source, string Target, string Suffix)> mappings =
            new List<(string Source, string Target, string Suffix)>();

        /// <summary>
        /// View models in the source namespace find their views in the target namespace:
        /// Source.FooViewModel -> Target.Foo + viewSuffix.
        /// </summary>
        public static void AddNamespaceMapping(string nsSource, string nsTarget, string viewSuffix)
        {
            mappings.Add((nsSource, nsTarget, viewSuffix));
        }

        /// <summary>
        /// Creates the view of the model, looked up in the model's assembly: first by the namespace
        /// mappings, then X.ViewModels.FooViewModel -> X.Views.FooView. Null when there is none.
        /// </summary>
        internal static FrameworkElement LocateForModel(object model)
        {
            Type modelType = model.GetType();
            if (!modelType.Name.EndsWith("ViewModel"))
                return null;

            string baseName = modelType.Name.Substring(0, modelType.Name.Length - "ViewModel".Length);
            string ns = modelType.Namespace ?? "";

            var names = new List<string>();
            foreach (var mapping in mappings)
            {
                if (ns == mapping.Source)
                    names.Add(mapping.Target + "." + baseName + mapping.Suffix);
            }
            names.Add(string.Join(".", ns.Split('.').Select(part => part == "ViewModels" ? "Views" : part)) + "." + baseName + "View");

            foreach (string name in names)
            {
                Type viewType = modelType.Assembly.GetType(name);
                if (viewType != null && typeof(FrameworkElement).IsAssignableFrom(viewType))
                    return (FrameworkElement)Activator.CreateInstance(viewType);
            }
            return null;
        }
    }

    internal static class ViewModelBinder
    {
        /// <summary>
        /// Holds the model of a ContentControl named after a view model property; its view
        /// becomes the content.
        /// </summary>
        private static readonly DependencyProperty ModelProperty = DependencyProperty.RegisterAttached(
            "Model", typeof(object), typeof(ViewModelBinder), new PropertyMetadata(null, OnModelChanged));

        /// <summary>
        /// Makes the model the view's DataContext and joins each element that the view names after
        /// a member of the model to that member. Elements named after no member are left alone.
        /// </summary>
        internal static void Bind(object model, FrameworkElement view)
        {
            view.DataContext = model;

            Type type = model.GetType();
            IEnumerable<string> names = type.GetProperties().Select(p => p.Name)
                .Concat(type.GetMethods().Where(m => !m.IsSpecialName).Select(m => m.Name))
                .Distinct();
            foreach (string name in names)
            {
                var element = view.FindName(name) as FrameworkElement;
                if (element != null)
                    BindElement(element, type, name);
            }
        }

        /// <summary>
        /// A button named after a method calls it on Click, enabled by a bool Can + name property
        /// if there is one; other elements bind their main property to the property of their name.
        /// </summary>
        private static void BindElement(FrameworkElement element, Type type, string name)
        {
            MethodInfo method = type.GetMethod(name, Type.EmptyTypes);
            if (method != null)
            {
                if (element is ButtonBase && Message.GetAttach(element) == null)
                {
                    Message.AddAction(element, "Click", name, new string[0]);
                    if (type.GetProperty("Can" + name)?.PropertyType == typeof(bool))
                        SetBinding(element, UIElement.IsEnabledProperty, "Can" + name, BindingMode.OneWay);
                }
                return;
            }

            PropertyInfo property = type.GetProperty(name);
            if (property == null)
                return;

            switch (element)
            {
                case TextBox _:
                    SetBinding(element, TextBox.TextProperty, name, Mode(property), UpdateSourceTrigger.PropertyChanged);
                    break;
                case DatePicker _:
                    SetBinding(element, DatePicker.SelectedDateProperty, name, Mode(property));
                    break;
                case ToggleButton _:
                    SetBinding(element, ToggleButton.IsCheckedProperty, name, Mode(property));
                    break;
                case Slider _:
                    SetBinding(element, RangeBase.ValueProperty, name, Mode(property));
                    break;
                case ItemsControl items:
                    SetBinding(element, ItemsControl.ItemsSourceProperty, name, BindingMode.OneWay);
                    // Selected + the singular of the name: Results -> SelectedResult,
                    // SeriesType -> SelectedSeriesType.
                    string selected = "Selected" + (name.EndsWith("s") ? name.Substring(0, name.Length - 1) : name);
                    PropertyInfo selectedProperty = type.GetProperty(selected);
                    if (items is Selector && selectedProperty != null)
                        SetBinding(element, Selector.SelectedItemProperty, selected, Mode(selectedProperty));
                    break;
                case ContentControl content:
                    if (!BindingOperations.IsDataBound(content, ContentControl.ContentProperty))
                        SetBinding(content, ModelProperty, name, BindingMode.OneWay);
                    break;
            }
        }

        /// <summary>
        /// Shows the bound view of the new model.
        /// </summary>
        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            object model = e.NewValue;
            FrameworkElement view = model == null ? null : ViewLocator.LocateForModel(model);
            if (view != null)
                Bind(model, view);
            ((ContentControl)d).Content = view;
        }

        private static BindingMode Mode(PropertyInfo property)
        {
            return property.GetSetMethod() != null ? BindingMode.TwoWay : BindingMode.OneWay;
        }

        /// <summary>
        /// Binds the element's property to the path, unless the view binds it already.
        /// </summary>
        private static void SetBinding(FrameworkElement element, DependencyProperty target, string path, BindingMode mode,
            UpdateSourceTrigger trigger = UpdateSourceTrigger.Default)
        {
            if (!BindingOperations.IsDataBound(element, target))
                element.SetBinding(target, new Binding(path) { Mode = mode, UpdateSourceTrigger = trigger });
        }
    }
}
