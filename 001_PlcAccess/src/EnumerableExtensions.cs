/*
 * Lazily converts each element of an untyped sequence to T, passing through items that already are
 * T.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal static class EnumerableExtensions {
    public static global::System.Collections.Generic.IEnumerable<T> CastAll<T>(this System.Collections.IEnumerable e) {
        Type type = typeof(T);
        foreach (object item in e) {
            if (item is T) {
                yield return (T)item;
            }
            else {
                // Other items go through Convert.ChangeType, so an int 3 requested as double
                // yields 3.0. An item that cannot be converted throws only when enumeration
                // reaches it.
                yield return (T)global::System.Convert.ChangeType(item, type);
            }
        }
    }
}
