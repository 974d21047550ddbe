/*
 * Reflection helpers that map between values or types and their Description attribute text, in
 * both directions. Field helpers read the public fields of T, so they suit enum members. Subclass
 * helpers search only T's own assembly for concrete classes assignable to T.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace StockAnalysis.Tools
{
    public static class DescAttr
    {
        public static T FindField<T>(this string description)
        {
            FieldInfo[] fields = typeof(T).GetFields();
            DescriptionAttribute attr;
            foreach (FieldInfo fi in fields)
            {
                attr = fi.GetCustomAttribute<DescriptionAttribute>();
                // GetValue(null) reads a static field such as an enum member; the first field
                // whose description matches wins.
                if (attr != null && attr.Description == description) return (T)fi.GetValue(null);
            }

            throw new ArgumentException("Attribute not found", nameof(description));
        }

        public static Type FindSubClassOf<T>(string description)
        {
            var type = typeof(T);
            var assembly = type.Assembly;
            var types = assembly.DefinedTypes;
            // First throws if no class has the description; with duplicates, the first enumerated
            // type is returned.
            return types.Where(t => t.IsClass && !t.IsAbstract && type.IsAssignableFrom(t))
                .Select(t => Tuple.Create(t, t.GetCustomAttribute<DescriptionAttribute>()))
                .First(p => p.Item2 != null && p.Item2.Description == description).Item1.AsType();
        }

        public static IEnumerable<string> FromSubClassesOf<T>()
        {
            var type = typeof(T);
            var assembly = type.Assembly;
            return assembly.DefinedTypes.Where(t => t.IsClass && !t.IsAbstract && type.IsAssignableFrom(t))
                .Select(t => t.GetCustomAttribute<DescriptionAttribute>()).Where(a => a != null).Select(a => a.Description);
        }

        public static string FromType(Type type)
        {
            var attrDesc = type.GetCustomAttribute<DescriptionAttribute>();
            if (attrDesc == null) throw new ArgumentException("Attribute Description not found for ", nameof(type));
            return attrDesc.Description;
        }

        public static string FromFieldName<T>(this T fieldName)
        {
            // The value's name is used as a field name, so this suits enum values; a name with no
            // matching field leaves fi null and the next call throws.
            var fi = typeof(T).GetField(fieldName.ToString());
            var attrDesc = fi.GetCustomAttribute<DescriptionAttribute>();
            if (attrDesc == null) throw new ArgumentException("Attribute not found", nameof(fieldName));
            else return attrDesc.Description;
        }

        public static IEnumerable<string> FromFieldsNameOf<T>()
        {
            FieldInfo[] fields = typeof(T).GetFields();
            DescriptionAttribute attrDesc;
            foreach (FieldInfo fi in fields)
            {
                attrDesc = fi.GetCustomAttribute<DescriptionAttribute>();
                // Fields without a description are skipped, so the list can be shorter than the
                // field count.
                if (attrDesc != null) yield return attrDesc.Description;
            }
        }
    }
}
