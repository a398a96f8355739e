/*
 * Exception-filter helper that ends the process on OutOfMemoryException and otherwise returns
 * true, so the catch block runs.
 */
using System;

#nullable enable

internal static class ExceptionFilters
{
   public static bool FailFastIfOutOfMemory(this Exception exception)
    {
        if (exception is OutOfMemoryException)
        {
            Environment.FailFast(exception.Message, exception);
        }

        return true;
    }
}
