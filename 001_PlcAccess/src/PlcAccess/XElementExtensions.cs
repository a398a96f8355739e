/*
 * Turns XML attribute or element text into a typed value, returning the supplied default when the
 * element, the attribute or its text is missing. Both public readers pass the raw string to
 * GetValue, which unwraps Nullable first and then picks a conversion by target type.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using System.Xml.XPath;
using WelveTia.Advanced;

namespace PlcAccess
{
    internal static class XElementExtensions
    {
        public static T GetAttributeValue<T>(this XElement element, XName name, T defaultValue)
        {
            if (element == null)
                return defaultValue;
            var xAttribute = element.Attribute(name);
            if (xAttribute == null)
                return defaultValue;
            var value = xAttribute.Value;
            if (value == null)
                return defaultValue;
            return GetValue(value, defaultValue);
        }

        public static T GetElementValue<T>(this XElement element, T defaultValue)
        {
            if (element == null)
                return defaultValue;
            var value = element.Value;
            if (value == null)
                return defaultValue;
            return GetValue(value, defaultValue);
        }

        private static T GetValue<T>(string source, T defaultValue)
        {
            // For T = int?, type becomes int, so Convert.ChangeType receives a non-nullable
            // target.
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type == typeof(string))
                return (T)(object)StringExtensions.TrimOrEmpty(source);
            // Enum.IsDefined with a string matches member names exactly, so only exact names reach
            // Parse. Other text, including numeric text or a different letter case, returns the
            // default.
            if (type.IsEnum)
                if (Enum.IsDefined(type, source))
                    return (T)Enum.Parse(type, source, true);
                else
                    return defaultValue;
            // Malformed Guid text throws here instead of falling back to the default.
            if (type == typeof(Guid))
                return (T)(object)new Guid(source);

            // Numbers parse with the invariant culture, so "1.5" reads the same on every machine
            // locale. Text that cannot be converted throws rather than returning the default.
            return (T)Convert.ChangeType(source, type, CultureInfo.InvariantCulture);
        }
    }
}
