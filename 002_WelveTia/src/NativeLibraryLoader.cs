/*
 * Loads a native library by name. It uses vg.vh.dui when WmiQuery.aqv() is true and LibDl's Dlopen
 * otherwise, and throws when the returned handle is zero.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

internal static class NativeLibraryLoader
{
	/// <summary>
	/// Calling Dlerror once clears any pending error, so a later message belongs to a failed
	/// Dlopen. Any failure of this call is ignored.
	/// </summary>
	static NativeLibraryLoader()
	{
		if (!WmiQuery.aqv())
		{
			try
			{
				LibDlNative.LibDl.Dlerror();
			}
			catch
			{
			}
		}
	}

	public static void LoadLibraryOrThrow(string libraryName)
	{
		if (WmiQuery.aqv())
		{
			if (vg.vh.dui(libraryName) == IntPtr.Zero)
			{
				// The parameterless Win32Exception takes the last Win32 error code.
				throw new Win32Exception();
			}
			return;
		}
		IntPtr handle = LibDlNative.LibDl.Dlopen(libraryName, 258);
		if (handle == IntPtr.Zero)
		{
			IntPtr errorPointer = LibDlNative.LibDl.Dlerror();
			// Dlerror returns a null pointer when no error is pending; a StringTable message is
			// used then.
			string text = ((errorPointer == IntPtr.Zero) ? null : Marshal.PtrToStringAnsi(errorPointer));
			if (text == null)
			{
				text = StringTable.aqh(1156735519);
			}
			throw new ArgumentException(text);
		}
	}
}
