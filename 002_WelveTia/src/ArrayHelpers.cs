/*
 * Two small helpers for byte arrays and lists; both throw ArgumentNullException on null input
 * instead of treating null as empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal static class ArrayHelpers
{
    /// <summary>
    /// Compares by reference, then by length, then element by element, and returns at the first
    /// difference. For example, {1,2,3} against {1,2,4} stops at index 2 with false, and an array
    /// compared with itself is true without a scan.
    /// </summary>
    internal static bool BytesEqual(byte[] left, byte[] right)
    {
        bool result;
        if (left == null || right == null)
        {
            throw new ArgumentNullException();
        }
        if (left == right)
        {
            result = true;
        }
        else if (left.Length != right.Length)
        {
            result = false;
        }
        else
        {
            for (int i = 0; i < left.Length; i++)
            {
                if (left[i] != right[i])
                {
                    return false;
                }
            }
            result = true;
        }
        return result;
    }

    /// <summary>
    /// An empty list gives default(T). For a list of ints, an empty list and a list that starts
    /// with 0 therefore both return 0.
    /// </summary>
    internal static T FirstOrDefault<T>(List<T> list)
    {
        if (list == null)
        {
            throw new ArgumentNullException();
        }
        if (list.Count > 0)
        {
            return list[0];
        }
        return default(T);
    }
}
