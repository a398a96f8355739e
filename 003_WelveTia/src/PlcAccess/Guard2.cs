/*
 * Static argument checks that throw the standard argument exceptions, named after the argument,
 * when a rule fails: null values and optionally null items, empty strings, undefined enum values,
 * and values outside an inclusive or exclusive range. Each check returns normally when the rule
 * holds. The enum check and the empty-string check run the null check first, so null always raises
 * ArgumentNullException before the other rules.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using Lorvirix;

namespace PlcAccess
{
    internal static class Guard2
    {
        #region Guards

        /// <summary>
        /// Guards the <paramref name="value"/> expression to ensure the <paramref name="value"/> is defined.
        /// </summary>
        /// <param name="value">The argument value which requires guarding.</param>
        /// <param name="name">The name of the argument whose <i>value</i> is being guarded, it will be emitted in the raised exception.</param>
        public static void EnsureDefined(Enum value, string name)
        {
            EnsureNotNull(value, name, false);

            // Enum.IsDefined accepts only declared values, so a combination of flags that has no
            // named member of its own is rejected.
            if (!Enum.IsDefined(value.GetType(), value))
            {
	            int intValue = Enum.GetUnderlyingType(value.GetType()) == typeof(ulong)
	                ? unchecked((int)Convert.ToUInt64(value, CultureInfo.InvariantCulture))
	                : unchecked((int)Convert.ToInt64(value, CultureInfo.InvariantCulture));
	            throw new InvalidEnumArgumentException(name, intValue, value.GetType());
            }
        }

        /// <inheritdoc cref="PlcAccess.Guard2.EnsureDefined(System.Enum,System.String)"/>
        [DebuggerStepThrough]
        public static void EnsureNotNull(object value, string name, bool checkItems)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }

            // Item checking applies only to values that are IEnumerable; other objects pass after
            // the null check. A string counts as IEnumerable, and its characters are never null.
            if (checkItems)
            {
                IEnumerable items = value as IEnumerable;
                if (items != null)
                {
                    var index = 0;
                    // The whole sequence is enumerated, and the first null item ends the check
                    // with an exception.
                    foreach (var item in items)
                    {
                        if (item == null)
                        {
	                        // The item's argument name is built from a resource format with the
	                        // outer name and the zero-based index. For example, a null third item
	                        // uses index 2.
	                        var itemName = String.Format(CultureInfo.InvariantCulture, StringResources.GetString(-1445221969), name, index);
                            // The item is known to be null here, so this call always throws
                            // ArgumentNullException with the composed name.
                            EnsureNotNull(item, itemName, false);
                        }

                        index++;
                    }
                }
            }
        }

        /// <inheritdoc cref="PlcAccess.Guard2.EnsureDefined(System.Enum,System.String)"/>
        [DebuggerStepThrough]
        public static void EnsureNotEmpty(String value, String name)
        {
            EnsureNotNull(value, name, false);

            // Only length zero fails; a string made only of spaces passes.
            if (value.Length == 0)
            {
	            throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, GuardResources.StringIsEmpty, name), name);
            }
        }

        /// <summary>
        /// Guards the <paramref name="value"/> to ensure it lies within the inclusive range from <paramref name="minimum"/> to <paramref name="maximum"/>.
        /// </summary>
        public static void EnsureInRange(IComparable value, String name, object minimum, object maximum)
        {
            // The non-generic form compares through IComparable.CompareTo(object), so the bounds
            // should be of the value's own type. For example, Int32 throws ArgumentException for a
            // boxed long bound.
            if (value.CompareTo(minimum) < 0 || value.CompareTo(maximum) > 0)
            {
	            throw new ArgumentOutOfRangeException(name);
            }
        }

        /// <inheritdoc cref="PlcAccess.Guard2.EnsureInRange(System.IComparable,System.String,System.Object,System.Object)"/>
        public static void EnsureInRange<T>(T value, String name, T minimum, T maximum) where T : IComparable<T>
        {
            // Both bounds are inclusive. With the range 0 to 65535, both 0 and 65535 pass and
            // 65536 throws.
            if (value.CompareTo(minimum) < 0 || value.CompareTo(maximum) > 0)
            {
	            throw new ArgumentOutOfRangeException(name);
            }
        }

        /// <summary>
        /// Guards the <paramref name="value"/> to ensure it lies strictly between <paramref name="minimum"/> and <paramref name="maximum"/>.
        /// </summary>
        public static void EnsureExclusiveRange<T>(T value, String name, T minimum, T maximum) where T : IComparable<T>
        {
            // Both bounds are excluded. With the range 0 to 10, only 1 through 9 pass, and 0 or 10
            // throws.
            if (value.CompareTo(minimum) <= 0 || value.CompareTo(maximum) >= 0)
            {
	            throw new ArgumentOutOfRangeException(name);
            }
        }

        /// <inheritdoc cref="PlcAccess.Guard2.EnsureInRange(System.IComparable,System.String,System.Object,System.Object)"/>
        public static void EnsureInRangeChecked<T>(T value, String name, T minimum, T maximum) where T : IComparable<T>
        {
            // This gives the same inclusive result as EnsureInRange<T>, which it calls directly.
            EnsureInRange<T>(value, name, minimum, maximum);
        }
        #endregion
    }
}
