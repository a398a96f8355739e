/*
 * Helpers on any object: Identity returns its argument unchanged, and the two ToString helpers
 * turn null into an empty string and otherwise format through Convert.ToString with the current or
 * the invariant culture.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Globalization;
internal static class ObjectExtensions {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T Identity<T>(this T value) {
        return value;
    }
    [DebuggerStepThrough]
    public static string ToStringCurrent(this object value) {
        if (value == null) {
            return string.Empty;
        }
        // The result follows the current culture, so numbers and dates can come out differently
        // from one machine or thread to another.
        return System.Convert.ToString(value, (IFormatProvider)CultureInfo.CurrentCulture);
    }
    [DebuggerStepThrough]
    public static string ToStringInvariant(this object value) {
        if (value == null) {
            return string.Empty;
        }
        return System.Convert.ToString(value, (IFormatProvider)CultureInfo.InvariantCulture);
    }
}
