/*
 * Reflection helpers that map enum members to and from the text of their Description attributes,
 * plus a WPF value converter built on them for binding enums to displayed text. Each helper throws
 * InvalidOperationException when T is not an enum.
 */
namespace StockAnalysis.Helper
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Data;
    using System.Reflection;

    public static class EnumEx
    {
        /// <summary>
        /// Scans the enum's public fields and returns the first whose description equals the text
        /// exactly, with case counting. Throws ArgumentException when no field matches.
        /// </summary>
        public static T GetByDesc<T>(string description)
        {
            var type = GetType<T>();
            var fields = type.GetFields();
            foreach (var field in fields)
            {
                var attribute = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
                if (attribute != null)
                {
                    if (attribute.Description == description)
                        return (T)field.GetValue(null);
                }
            }

            throw new ArgumentException("Attribute not found", "description");
        }

        /// <summary>
        /// Finds the field by the value's member name and reads its attribute text directly, so the
        /// member must carry a Description attribute.
        /// </summary>
        public static string GetDesc<T>(T value)
        {
            var type = GetType<T>();
            var field = type.GetField(value.ToString());
            var attribute = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
            return attribute.Description;
        }

        /// <summary>
        /// Collects the description of each member that has one and skips the rest. The list is
        /// empty when no member has the attribute.
        /// </summary>
        public static List<string> GetDescs<T>()
        {
            List<string> descs = new List<string>();
            var type = GetType<T>();
            var fields = type.GetFields();
            foreach (var field in fields)
            {
                var attribute = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
                if (attribute != null) descs.Add(attribute.Description);
            }
            return descs;
        }

        static Type GetType<T>()
        {
            var type = typeof(T);
            if (!type.IsEnum) throw new InvalidOperationException();
            return type;
        }

    }

    /// <summary>
    /// Converts enumeration type to its description
    /// </summary>
    public class EnumConverter<T> : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ConvertBack reverses this from the value's ToString text, so descriptions must be
            // unique for a value to round-trip.
            return EnumEx.GetDesc((T)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return EnumEx.GetByDesc<T>(value.ToString());
        }

    }

}
