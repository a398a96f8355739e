/*
 * Exception-filter helper that ends the process on OutOfMemoryException and returns true for
 * everything else.
 */
using System;
#region Internal Classes

internal static class ExceptionFilters
{
    public static bool FailFastOnOutOfMemory(this Exception ex)
    {
        if (ex is OutOfMemoryException)
        {
            Environment.FailFast(ex.Message, ex);
        }
        return true;
    }
}
#endregion
