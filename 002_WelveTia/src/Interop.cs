/*
 * Declares native entry points and data shapes for platform calls: a Unicode message box from
 * user32, dlopen and dlerror from libdl, a struct of pointer-sized fields plus a flags word, and
 * two callback shapes that each pass an int code and two native-sized integers.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal static partial class NativeInterop
{
	internal static partial class UserInterop
	{
		/// <summary>
		/// ExactSpelling binds to the name MessageBoxW exactly as written, without probing for A or
		/// W suffixes. CharSet.Unicode marshals the text and caption as UTF-16 to match.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "MessageBoxW", ExactSpelling = true, CharSet = CharSet.Unicode)]
		public static extern MessageBoxResult MessageBoxW(nint windowHandle, string text, string caption, MessageBoxStyle style);
	}
}

[SuppressUnmanagedCodeSecurity]
internal static class LibDlNative
{
	internal static class LibDl
	{
		[DllImport("libdl", EntryPoint = "dlerror", CallingConvention = CallingConvention.Cdecl)]
		public static extern nint Dlerror();

		[DllImport("libdl", EntryPoint = "dlopen", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		public static extern nint Dlopen(string fileName, int flags);
	}
}

internal struct NativeBuffer
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public nint Handle;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public nint Reserved;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public nint Context;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public uint Flags;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public nint Size;
}

internal delegate void NativeCallback(int code, nint first, nint second);

internal delegate nint NativeFunction(int code, nint first, nint second);
