/*
 * Moved from the NewFilesFromRoslyn file: attribute lookups on a reflection provider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PlcAccess
{
    /// <summary>
    /// Reflection helpers that return null or an empty sequence when reading attributes throws
    /// TypeLoadException, for example when an attribute's type cannot be loaded. Overloads without
    /// an inherit parameter pass false.
    /// </summary>
    internal static class AttributeExtensions
    {
        public static Attribute? GetAttribute(this ICustomAttributeProvider provider)
        {
            return AttributeExtensions.GetFirstAttributeInherit(provider, false);
        }

        public static Attribute? GetFirstAttributeOfType(this ICustomAttributeProvider provider, Type attributeType)
        {
            return AttributeExtensions.GetFirstAttributeOfTypeInherit(provider, attributeType, false);
        }

        /// <summary>
        /// Returns the first element that GetCustomAttributes gives back, whatever its type, or
        /// null when there is none.
        /// </summary>
        public static Attribute? GetFirstAttributeInherit(this ICustomAttributeProvider provider, bool inherit)
        {
            Guard2.EnsureNotNull(provider, StringResources.GetString(-1445202454), false);
            object[] array = Array.Empty<object>();
            try
            {
                // The array starts out empty so that it always has a value, and a
                // TypeLoadException is treated the same as having no attributes.
                array = provider.GetCustomAttributes(inherit);
            }
            catch (TypeLoadException)
            {
                return null;
            }

            if (array.Length == 0)
            {
                return null;
            }

            return (Attribute)array[0];
        }

        public static Attribute? GetFirstAttributeOfTypeInherit(this ICustomAttributeProvider provider, Type attributeType, bool inherit)
        {
            Guard2.EnsureNotNull(provider, StringResources.GetString(-1445202454), false);
            object[] array = Array.Empty<object>();
            try
            {
                array = provider.GetCustomAttributes(attributeType, inherit);
            }
            catch (TypeLoadException)
            {
                return null;
            }

            if (array.Length == 0)
            {
                return null;
            }

            return (Attribute)array[0];
        }

        /// <summary>
        /// Returns the first attribute that is of type T or derives from it, or null.
        /// </summary>
        public static T? GetAttribute<T>(this ICustomAttributeProvider provider) where T : Attribute
        {
            return AttributeExtensions.GetAttributeInherit<T>(provider, false);
        }

        public static T? GetAttributeInherit<T>(this ICustomAttributeProvider provider, bool inherit) where T : Attribute
        {
            Guard2.EnsureNotNull(provider, StringResources.GetString(-1445202454), false);
            object[] array = Array.Empty<object>();
            try
            {
                array = provider.GetCustomAttributes(typeof(T), inherit);
            }
            catch (TypeLoadException)
            {
                return null;
            }

            if (array.Length == 0)
            {
                return null;
            }

            // The as cast gives null rather than throwing if an element is not a T.
            return array[0] as T;
        }

        public static IEnumerable<Attribute> GetAttributes(this ICustomAttributeProvider provider)
        {
            return GetAttributesInherit(provider, false);
        }

        /// <summary>
        /// Returns every attribute as a sequence. Cast converts the elements lazily, each as it is
        /// enumerated.
        /// </summary>
        public static IEnumerable<Attribute> GetAttributesInherit(this ICustomAttributeProvider provider, bool inherit)
        {
            Guard2.EnsureNotNull(provider, StringResources.GetString(-1445202454), false);
            object[] array = Array.Empty<object>();
            try
            {
                array = provider.GetCustomAttributes(inherit);
            }
            catch (TypeLoadException)
            {
                return Enumerable.Empty<Attribute>();
            }

            // Only TypeLoadException is caught; other exceptions from GetCustomAttributes
            // propagate.
            return Enumerable.Cast<Attribute>((IEnumerable)array);
        }

        public static IEnumerable<T> GetAttributesOfType<T>(this ICustomAttributeProvider provider) where T : Attribute
        {
            return AttributeExtensions.GetAttributesOfTypeInherit<T>(provider, false);
        }

        public static IEnumerable<T> GetAttributesOfTypeInherit<T>(this ICustomAttributeProvider provider, bool inherit) where T : Attribute
        {
            Guard2.EnsureNotNull(provider, StringResources.GetString(-1445202454), false);
            object[] array = Array.Empty<object>();
            try
            {
                array = provider.GetCustomAttributes(typeof(T), inherit);
            }
            catch (TypeLoadException)
            {
                return Enumerable.Empty<T>();
            }

            return Enumerable.Cast<T>((IEnumerable)array);
        }

        public static bool IsAttributeDefined<T>(this ICustomAttributeProvider provider)
        {
            return IsAttributeDefinedInherit<T>(provider, false);
        }

        /// <summary>
        /// T has no Attribute constraint here. It is passed straight to IsDefined, and a
        /// TypeLoadException yields false.
        /// </summary>
        public static bool IsAttributeDefinedInherit<T>(this ICustomAttributeProvider provider, bool inherit)
        {
            Guard2.EnsureNotNull(provider, StringResources.GetString(-1445202454), false);
            try
            {
                return provider.IsDefined(typeof(T), inherit);
            }
            catch (TypeLoadException)
            {
            }

            return false;
        }
    }
}
