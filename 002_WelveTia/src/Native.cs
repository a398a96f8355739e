/*
 * Declares platform imports. MessageBoxW comes from user32 with Unicode strings and exact-name
 * binding, and dlopen and dlerror come from libdl with Cdecl calls. Alongside them is a plain
 * struct of handles, flags and a context pointer for interop.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal static partial class NativeMessages {
    internal static partial class User32Native {
        [DllImport("user32.dll", EntryPoint = "MessageBoxW", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern MessageBoxResult MessageBoxW(IntPtr owner, string text, string caption, MessageBoxFlags flags);
    }
}

/// <summary>
/// SuppressUnmanagedCodeSecurity skips the runtime's permission stack walk on calls through this
/// class.
/// </summary>
[SuppressUnmanagedCodeSecurity]
internal static class NativeLibrary {
    internal static class DlNative {
        [DllImport("libdl", EntryPoint = "dlerror", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr dlerror();

        /// <summary>
        /// CharSet.Ansi marshals fileName as a narrow C string, and dlopen gets flags unchanged.
        /// </summary>
        [DllImport("libdl", EntryPoint = "dlopen", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr dlopen(string fileName, int flags);
    }
}

internal struct NativeHandleSet {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IntPtr Primary;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IntPtr Secondary;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IntPtr Tertiary;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public uint Flags;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IntPtr Context;
}
