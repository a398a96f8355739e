/// <summary>
/// Two small helpers for byte arrays and lists: AreEqual compares contents element by element, and
/// FirstOrDefaultItem returns a list's first item, or the type default when the list is empty; both
/// throw on a null argument.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
internal static class ArrayHelpers
{
    internal static bool AreEqual(byte[] left, byte[] right)
    {
        if (left == null || right == null)
        {
            throw new System.ArgumentNullException();
        }

        // The same reference, including one array passed as both arguments, counts as equal
        // without a scan.
        if (left == right)
        {
            return true;
        }

        if (left.Length != right.Length)
        {
            return false;
        }

        for (int index = 0; index < left.Length; index++)
        {
            if (left[index] != right[index])
            {
                return false;
            }
        }

        return true;
    }

    internal static T FirstOrDefaultItem<T>(System.Collections.Generic.List<T> list)
    {
        if (list == null)
        {
            throw new System.ArgumentNullException();
        }

        if (list.Count > 0)
        {
            return list[0];
        }

        return default(T)!;
    }
}
