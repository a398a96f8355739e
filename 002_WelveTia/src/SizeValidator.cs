/*
 * Accepts sizes that are powers of two from 4 up, or exactly 65531, so 1024 passes while 1000 and
 * 65536 throw.
 */
using System;

internal static class SizeValidator
{
    public static void ValidateBufferSize(int size, string paramName)
    {
        if (size < 4 || size > 65531 || (size != 65531 && (size & -size) != size))
        {
            throw new ArgumentOutOfRangeException(paramName, string.Format(StringTable.Get(1156717492), paramName, 4) + string.Format(StringTable.Get(1156717391), 65531));
        }
    }
}
