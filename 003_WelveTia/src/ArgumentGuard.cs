/*
 * Static argument checks that throw the standard exception when a value is null, empty, not
 * defined for its enum type, or outside a range. With checkItems set, ValidateNotNull also walks
 * any IEnumerable and throws for the first null element, naming it with a string that includes the
 * element's index. The range checks compare through IComparable. ValidateRange and ValidateInRange
 * accept both bounds, ValidateInRangeExclusive rejects both bounds, and ValidateWithinRange
 * forwards to ValidateInRange.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;

internal static class ArgumentGuard
{
    public static void ValidateEnum(Enum value, string name)
    {
        if (value == null)
        {
            throw new ArgumentNullException(name);
        }
        if (!Enum.IsDefined(value.GetType(), value))
        {
            // InvalidEnumArgumentException needs an int, so ulong-based enums are read through
            // ToUInt64 and all others through ToInt64, then truncated without overflow checks; a
            // value that doesn't fit in 32 bits is reported by its low 32 bits only.
            int intValue = Enum.GetUnderlyingType(value.GetType()) == typeof(ulong)
                ? unchecked((int) Convert.ToUInt64(value, CultureInfo.InvariantCulture))
                : unchecked((int) Convert.ToInt64(value, CultureInfo.InvariantCulture));
            throw new InvalidEnumArgumentException(name, intValue, value.GetType());
        }
    }

    [DebuggerStepThrough]
    public static void ValidateNotNull(object value, string name, bool checkItems)
    {
        if (value == null)
        {
            throw new ArgumentNullException(name);
        }

        if (checkItems)
        {
            var enumerable = value as System.Collections.IEnumerable;
            if (enumerable != null)
            {
                // Index of the element being checked; it goes into the formatted name so the
                // exception points at one position, such as the third item.
                int idx = 0;

                foreach (var item in enumerable)
                {
                    if (item == null)
                    {
                        var str = string.Format(System.Globalization.CultureInfo.InvariantCulture, StringResolver.GetString(1596910385), name, idx);

                        // The item is known to be null here, so this call throws
                        // ArgumentNullException under the formatted name and ends the loop at the
                        // first null element.
                        ValidateNotNull(item, str, false);
                    }

                    ++idx;
                }
            }
        }
    }

    [DebuggerStepThrough]
    public static void ValidateNotNull(object value, string name)
    {
        ValidateNotNull(value, name, false);
    }

    [DebuggerStepThrough]
    public static void ValidateNotEmpty(string value, string name)
    {
        ValidateNotNull(value, name, false);

        if (value.Length == 0)
        {
            throw new ArgumentException(null, name);
        }
    }

    public static void ValidateRange(IComparable value, string name, object minimum, object maximum)
    {
        // Both bounds are accepted: with minimum 0 and maximum 10, the values 0 and 10 pass and
        // only -1 or 11 throw.
        if (value.CompareTo(minimum) < 0 || value.CompareTo(maximum) > 0)
        {
            throw new ArgumentOutOfRangeException(name);
        }
    }

    public static void ValidateInRange<T>(IComparable<T> value, string name, T minimum, T maximum)
    {
        if (value.CompareTo(minimum) < 0 || value.CompareTo(maximum) > 0)
        {
            throw new ArgumentOutOfRangeException(name);
        }
    }

    public static void ValidateInRangeExclusive<T>(IComparable<T> value, string name, T minimum, T maximum)
    {
        // Both bounds are rejected: with minimum 0 and maximum 10, the values 0 and 10 throw,
        // while 1 through 9 pass.
        if (value.CompareTo(minimum) <= 0 || value.CompareTo(maximum) >= 0)
        {
            throw new ArgumentOutOfRangeException(name);
        }
    }

    public static void ValidateWithinRange<T>(IComparable<T> value, string name, T minimum, T maximum)
    {
        ValidateInRange<T>(value, name, minimum, maximum);
    }
}
