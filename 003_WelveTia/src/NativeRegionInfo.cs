using System.Diagnostics;
using System.Runtime.InteropServices;

#pragma warning disable 0649
#pragma warning disable 1591

/// <summary>
/// Sequential layout must match the native struct's field order; reordering fields breaks
/// marshalling.
/// </summary>
[StructLayout( LayoutKind.Sequential, CharSet = CharSet.Unicode )]
struct NativeRegionInfo
{
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    public nint Handle;
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    public nint Context;
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    public nint Owner;
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    public uint Length;
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    public nint Cookie;
}
