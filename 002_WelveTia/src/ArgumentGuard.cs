/*
 * Argument checks that throw the standard framework exceptions. Null gives ArgumentNullException,
 * an empty string gives ArgumentException, an undefined enum value gives
 * InvalidEnumArgumentException, and a range failure gives ArgumentOutOfRangeException.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using Lorvirix;

internal static class ArgumentGuard
{
    public static void RequireDefinedEnum(Enum value, string paramName)
    {
        RequireNonNull(value, paramName, false);
        // IsDefined needs an exact named value, so a flag combination such as 3 built from members
        // 1 and 2 is rejected.
        if (!Enum.IsDefined(value.GetType(), value))
        {
            int intValue = Enum.GetUnderlyingType(value.GetType()) == typeof(ulong)
                ? unchecked((int)Convert.ToUInt64(value, CultureInfo.InvariantCulture))
                : unchecked((int)Convert.ToInt64(value, CultureInfo.InvariantCulture));
            throw new InvalidEnumArgumentException(paramName, intValue, value.GetType());
        }
    }

    [DebuggerStepThrough]
    public static void RequireNonNull(object value, string paramName, bool checkItems)
    {
        if (value == null)
        {
            throw new ArgumentNullException(paramName);
        }
        // Items are inspected only when checkItems is set and the value is enumerable.
        if (!checkItems || !(value is IEnumerable items))
        {
            return;
        }
        int index = 0;
        foreach (object item in items)
        {
            if (item == null)
            {
                // The first null item throws through the recursive call, under a name built from
                // paramName and its zero-based index. Items after it are not checked.
                string itemName = string.Format(CultureInfo.InvariantCulture, StringTable.GetString(1156711371), paramName, index);
                RequireNonNull(item, itemName, false);
            }
            index++;
        }
    }

    [DebuggerStepThrough]
    public static void RequireNonEmpty(string value, string paramName)
    {
        RequireNonNull(value, paramName, false);
        if (value.Length == 0)
        {
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, GuardResources.StringIsEmpty, paramName), paramName);
        }
    }

    public static void RequireInRange(IComparable value, string paramName, object min, object max)
    {
        // Inclusive bounds: with min 1 and max 10, both 1 and 10 pass, while 0 and 11 throw.
        if (value.CompareTo(min) < 0 || value.CompareTo(max) > 0)
        {
            throw new ArgumentOutOfRangeException(paramName);
        }
    }

    public static void RequireInRange<T>(T value, string paramName, T min, T max) where T : IComparable<T>
    {
        // Same inclusive rule as the non-generic overload, but the comparison is typed, so no
        // boxing is needed.
        if (value.CompareTo(min) < 0 || value.CompareTo(max) > 0)
        {
            throw new ArgumentOutOfRangeException(paramName);
        }
    }

    public static void RequireStrictlyInRange<T>(T value, string paramName, T min, T max) where T : IComparable<T>
    {
        // Exclusive bounds: with min 1 and max 10, only 2 through 9 pass.
        if (value.CompareTo(min) <= 0 || value.CompareTo(max) >= 0)
        {
            throw new ArgumentOutOfRangeException(paramName);
        }
    }

    public static void RequireInRangeChecked<T>(T value, string paramName, T min, T max) where T : IComparable<T>
    {
        RequireInRange<T>(value, paramName, min, max);
    }
}
