/*
 * Loads a native library by path, through LoadLibraryW on Windows and NativeLibraries.Dl
 * elsewhere, turning a failed load into an exception.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace PlcAccess
{
    internal static class NativeLibraryLoader
    {
        /// <summary>
        /// Outside Windows, Dl.Error is called once when the type is first used, and any exception
        /// is swallowed so it cannot break the type initializer.
        /// </summary>
        static NativeLibraryLoader()
        {
            if (!HashCollector.IsWindows())
            {
                try
                {
                    NativeLibraries.Dl.Error();
                }
                catch
                {
                }
            }
        }

        public static void LoadNativeLibrary(string path)
        {
            if (HashCollector.IsWindows())
            {
                // The parameterless Win32Exception picks up the last Win32 error, which the import
                // records because it sets SetLastError.
                if (ConsoleHost.NativeMethods.LoadLibraryW(path) == IntPtr.Zero)
                    throw new Win32Exception();
            }
            else if (NativeLibraries.Dl.Open(path, 258) == IntPtr.Zero)
            {
                // Dl.Error may return no text; a resource message then stands in so the
                // ArgumentException always carries one.
                IntPtr error = NativeLibraries.Dl.Error();
                string message = error == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(error);
                if (message == null)
                    message = StringResources.GetString(-1445202595);
                throw new ArgumentException(message);
            }
        }
    }
}
