/*
 * Declares native bindings: the Windows MessageBoxW call, dlopen and dlerror from libdl, a
 * NativeBuffer record of pointers, a size and user data, and two callback signatures taking a
 * code, a data pointer and a context.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal static partial class Win32Dialogs
{
    internal static partial class User32
    {
        /// <summary>
        /// ExactSpelling binds to MessageBoxW by that exact name, and the strings are passed as
        /// UTF-16.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "MessageBoxW", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern MessageBoxResult MessageBoxW(IntPtr owner, string text, string caption, MessageBoxFlags flags);
    }
}

[SuppressUnmanagedCodeSecurity]
internal static class DynamicLinker
{
    internal static class LibDl
    {
        [DllImport("libdl", EntryPoint = "dlerror", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr dlerror();

        /// <summary>
        /// dlopen returns a null handle on failure; dlerror then gives the reason as a C string.
        /// </summary>
        [DllImport("libdl", EntryPoint = "dlopen", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr dlopen(string fileName, int flags);
    }
}

internal struct NativeBuffer
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IntPtr Handle;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IntPtr Buffer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IntPtr Context;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public uint Size;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IntPtr UserData;
}

internal delegate void DataCallback(int code, IntPtr data, IntPtr context);

internal delegate IntPtr NativeCallback(int code, IntPtr data, IntPtr context);
