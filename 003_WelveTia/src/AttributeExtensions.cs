using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// Wrappers around ICustomAttributeProvider. They return the first match or null, and the variants
/// without "Inherit" pass inherit false.
/// </summary>
internal static class AttributeExtensions
{
    public static Attribute GetAttribute(this ICustomAttributeProvider provider)
    {
        // Returns the first attribute of any type, in the order reflection gives them.
        return GetAttributeInherit(provider, false);
    }

    public static Attribute GetAttributeOfType(this ICustomAttributeProvider provider, Type attributeType)
    {
        return GetAttributeOfTypeInherit(provider, attributeType, false);
    }

    public static Attribute GetAttributeInherit(this ICustomAttributeProvider provider, bool inherit)
    {
        ArgumentGuard.ValidateNotNull(provider, StringResolver.GetString(1596900602));
        var attributes = provider.GetCustomAttributes(inherit);
        if (attributes.Length == 0)
        {
            return null;
        }

        // Hard cast, since the provider returns object[].
        return (Attribute) attributes[0];
    }

    public static Attribute GetAttributeOfTypeInherit(this ICustomAttributeProvider provider, Type attributeType, bool inherit)
    {
        ArgumentGuard.ValidateNotNull(provider, StringResolver.GetString(1596900602));
        var attributes = provider.GetCustomAttributes(attributeType, inherit);
        if (attributes.Length == 0)
        {
            return null;
        }

        return (Attribute) attributes[0];
    }

    public static T GetAttributeOf<T>(this ICustomAttributeProvider provider) where T : Attribute
    {
        return provider.GetAttributeOfInherit<T>(false);
    }

    public static T GetAttributeOfInherit<T>(this ICustomAttributeProvider provider, bool inherit) where T : Attribute
    {
        ArgumentGuard.ValidateNotNull(provider, StringResolver.GetString(1596900602));
        var attributes = provider.GetCustomAttributes(typeof(T), inherit);
        if (attributes.Length == 0)
        {
            return null;
        }

        // A non-T element gives null rather than an exception.
        return attributes[0] as T;
    }

    public static IEnumerable<Attribute> GetAttributes(this ICustomAttributeProvider provider)
    {
        return provider.GetAttributesInherit(false);
    }

    public static IEnumerable<Attribute> GetAttributesInherit(this ICustomAttributeProvider provider, bool inherit)
    {
        ArgumentGuard.ValidateNotNull(provider, StringResolver.GetString(1596900602));
        // Cast is deferred, so a bad element throws only when enumerated.
        return provider.GetCustomAttributes(inherit).Cast<Attribute>();
    }

    public static IEnumerable<T> GetAttributesOf<T>(this ICustomAttributeProvider provider) where T : Attribute
    {
        return provider.GetAttributesOfInherit<T>(false);
    }

    public static IEnumerable<T> GetAttributesOfInherit<T>(this ICustomAttributeProvider provider, bool inherit) where T : Attribute
    {
        ArgumentGuard.ValidateNotNull(provider, StringResolver.GetString(1596900602));
        return provider.GetCustomAttributes(typeof(T), inherit).Cast<T>();
    }

    public static bool HasAttribute<T>(this ICustomAttributeProvider provider)
    {
        return HasAttributeInherit<T>(provider, false);
    }

    public static bool HasAttributeInherit<T>(this ICustomAttributeProvider provider, bool inherit)
    {
        ArgumentGuard.ValidateNotNull(provider, StringResolver.GetString(1596900602));
        // Tests presence without creating attribute instances.
        return provider.IsDefined(typeof(T), inherit);
    }
}
