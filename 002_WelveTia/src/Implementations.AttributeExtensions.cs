/*
 * AttributeExtensions, moved out of Implementations.cs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrator.Advanced;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.IO;
using System.Net;

/// <summary>
/// Reflection helpers that return the first matching attribute or all of them. A TypeLoadException
/// raised while attributes are built is turned into "not found" instead of being passed on, and
/// every overload without an inherit argument passes false.
/// </summary>
internal static class AttributeExtensions
{
    public static Attribute GetAttribute(this ICustomAttributeProvider provider)
    {
        // inherit false means attributes that only come from base members or base types are not
        // seen.
        return provider.GetAttribute(false);
    }

    public static Attribute GetAttribute(this ICustomAttributeProvider provider, Type attributeType)
    {
        return provider.GetAttribute(attributeType, false);
    }

    public static Attribute GetAttribute(this ICustomAttributeProvider provider, bool inherit)
    {
        // A null provider is rejected here, before any reflection call is made.
        ArgumentGuard.ValidateNotNull(provider, StringTable.Get(1156735408), false);

        object[] atts = Array.Empty<object>();
        try
        {
            // Requesting all attributes builds every one on the member, so a single unloadable
            // attribute type makes the whole lookup return null even when the others would load.
            atts = provider.GetCustomAttributes(inherit);
        }
        // 存在しない属性を生成しようとすると TypeLoadxp しちゃうので。
        catch (TypeLoadException)
        {
            return null;
        }

        // With several attributes only the first, in the order reflection returns them, is given;
        // an empty result gives null.
        if (atts.Length == 0) return null;
        return (Attribute)atts[0];
    }

    public static Attribute GetAttribute(this ICustomAttributeProvider provider, Type attributeType, bool inherit)
    {
        ArgumentGuard.ValidateNotNull(provider, StringTable.Get(1156735408), false);

        object[] atts = Array.Empty<object>();
        try
        {
            // Same rules as the overload above, limited to attributeType and types derived from
            // it.
            atts = provider.GetCustomAttributes(attributeType, inherit);
        }
        // 存在しない属性を生成しようとすると TypeLoadxp しちゃうので。
        catch (TypeLoadException)
        {
            return null;
        }

        if (atts.Length == 0) return null;
        return (Attribute)atts[0];
    }

    /// <summary>
    /// Typed single lookup: both the failure path (default of a reference type) and the not-found
    /// path give null.
    /// </summary>
    public static T GetAttribute2<T>(this ICustomAttributeProvider provider, bool inherit) where T : Attribute
    {
        ArgumentGuard.ValidateNotNull(provider, StringTable.Get(1156735408), false);

        object[] atts = Array.Empty<object>();
        try
        {
            atts = provider.GetCustomAttributes(typeof(T), inherit);
        }
        // 存在しない属性を生成しようとすると TypeLoadxp しちゃうので。
        catch (TypeLoadException)
        {
            return default(T);
        }

        if (atts.Length == 0) return null;
        // The array holds only T or derived attributes, so as T never turns a found attribute into
        // null here.
        return atts[0] as T;
    }
    
    public static IEnumerable<Attribute> GetAttributes(this ICustomAttributeProvider provider)
    {
        // GetAttribute2<T>(bool) cannot be chosen because T cannot be inferred from the arguments,
        // so this binds to the non-generic overload that returns every attribute.
        return provider.GetAttribute2(false);
    }

    /// <summary>
    /// Never returns null: a load failure gives an empty sequence, so callers can enumerate the
    /// result directly.
    /// </summary>
    public static IEnumerable<Attribute> GetAttribute2(this ICustomAttributeProvider provider, bool inherit)
    {
        ArgumentGuard.ValidateNotNull(provider, StringTable.Get(1156735408), false);

        object[] atts = Array.Empty<object>();
        try
        {
            atts = provider.GetCustomAttributes(inherit);
        }
        // 存在しない属性を生成しようとすると TypeLoadxp しちゃうので。
        catch (TypeLoadException)
        {
            return Array.Empty<Attribute>();
        }

        // Cast is deferred and converts elements as they are enumerated; every element is an
        // Attribute, so enumeration does not throw.
        return atts.Cast<Attribute>();
    }

    public static IEnumerable<T> GetAttributes<T>(this ICustomAttributeProvider provider, bool inherit) where T : Attribute
    {
        ArgumentGuard.ValidateNotNull(provider, StringTable.Get(1156735408), false);

        object[] atts = Array.Empty<object>();
        try
        {
            atts = provider.GetCustomAttributes(typeof(T), inherit);
        }
        // 存在しない属性を生成しようとすると TypeLoadxp しちゃうので。
        catch (TypeLoadException)
        {
            return Array.Empty<T>();
        }

        // The elements already are T, so Cast<T> only changes the static type of the sequence.
        return atts.Cast<T>();
    }

    public static bool HasAttribute<T>(this ICustomAttributeProvider provider)
    {
        // Passes inherit as false, like the other short overloads.
        return provider.HasAttributeInherited<T>(false);
    }

    public static bool HasAttributeInherited<T>(this ICustomAttributeProvider provider, bool inherit)
    {
        ArgumentGuard.ValidateNotNull(provider, StringTable.Get(1156735408), false);

        try
        {
            // IsDefined answers without returning attribute instances; a load failure still makes
            // the answer false.
            return provider.IsDefined(typeof(T), inherit);
            
        }
        // 存在しない属性を生成しようとすると TypeLoadxp しちゃうので。
        catch (TypeLoadException)
        {
        }

        // Reached only after a TypeLoadException was caught.
        return false;
    }
}
