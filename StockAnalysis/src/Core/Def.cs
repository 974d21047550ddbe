/*
 * Holds process-wide settings and lookup tables that are built once, when the class is first used:
 * a network timeout, the name-to-type map of indicators, the colors listed on the WPF Colors
 * class, date bounds and a shared random generator.
 */
namespace StockAnalysis.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Helper;

    using StockAnalysis.Indicators;

    public static class Def
    {

        public const int TimeOut = 8000;
        /// <summary>
        /// Maps display names to open generic indicator types. Indicator&lt;T&gt;.GetInstance
        /// closes each one over the data type, so every entry needs a constructor that takes a
        /// single data set argument.
        /// </summary>
        public static readonly Dictionary<string, Type> Indicators = GetIndicators();
        public static readonly KnownColor[] KnownColors = GetKnownColors();
        public static readonly DateTime DateLBound = DateTime.MinValue;
        public static readonly DateTime DateUBound = DateTime.UtcNow;
        public static readonly Random Rnd = new Random();

        private static KnownColor[] GetKnownColors()
        {
            // Reads each public static property of Colors through reflection and pairs its Color
            // value with the property name, so each KnownColor is named after its property.
            var props = typeof(System.Windows.Media.Colors).GetProperties(BindingFlags.Public | BindingFlags.Static);
            return props.Select(c => new KnownColor((System.Windows.Media.Color)c.GetValue(null), c.Name)).ToArray();
        }

        private static Dictionary<string, Type> GetIndicators()
        {
            return new Dictionary<string, Type>
            {
                { "MACD", typeof(MACD<>) }
            };
        }

        /// <summary>
        /// Resets every element to its default value and keeps the array length.
        /// </summary>
        public static void Clear<T>(this T[] array)
        {
            Array.Clear(array, 0, array.Length);
        }

    }

}
