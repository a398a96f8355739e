using System.Runtime.InteropServices;
using System.Security;

#pragma warning disable 1591

/// <summary>
/// Skips the per-call stack walk for these native loader calls.
/// </summary>
[SuppressUnmanagedCodeSecurity]
static class DynamicLoaderInterop
{
    internal static class LibDl
    {
        /// <summary>
        /// Returns the last loader error text pointer, or zero when none.
        /// </summary>
        [DllImport( "libdl", EntryPoint = "dlerror", CallingConvention = CallingConvention.Cdecl )]

        public static extern nint dlerror();

        /// <summary>
        /// ANSI path marshalling; returns zero on failure, with details from dlerror.
        /// </summary>
        [DllImport( "libdl", EntryPoint = "dlopen", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi )]

        public static extern nint dlopen( string fileName, int flags );
    }
}
