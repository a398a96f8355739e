using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal static class ByteArrayHelper
{
    internal static bool AreEqual(byte[] first, byte[] second)
    {
        // Null arrays throw instead of comparing as equal; even two nulls throw.
        if (first == null || second == null)
        {
            throw new ArgumentNullException();
        }

        // The same reference short-circuits to true without scanning, and arrays of different
        // length are unequal without scanning.
        if (first == second)
        {
            return true;
        }

        if (first.Length != second.Length)
        {
            return false;
        }

        for (int index = 0; index < first.Length; index++)
        {
            if (first[index] != second[index])
            {
                return false;
            }
        }

        return true;
    }
}
