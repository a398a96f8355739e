/*
 * Plain data holder whose three fields are laid out in declaration order for marshalling to native
 * code.
 */
using System;
using System.Runtime.InteropServices;

#region Using Directives
#endregion

#region Code

[StructLayout(LayoutKind.Sequential)]
internal sealed class NativeLayout
{
	public Int32 Size;

	public IntPtr Handle;

	public Int32 Count;
}

#endregion
