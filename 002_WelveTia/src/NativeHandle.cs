/*
 * Owning wrapper for a native key handle that is closed through Registry.CloseKey when the wrapper
 * is released.
 */
using System;
using System.Security;
using Microsoft.Win32.SafeHandles;

/// <summary>
/// Safe handle of a native key.
/// </summary>
[SecurityCritical]
internal sealed class NativeHandle : SafeHandleZeroOrMinusOneIsInvalid
{
    [SecurityCritical]
    public NativeHandle()
        : base(true)
    {
    }

    [SecurityCritical]
    public NativeHandle(IntPtr handle)
        : this(handle, true)
    {
    }

    [SecurityCritical]
    public NativeHandle(IntPtr handle, bool ownsHandle)
        : base(ownsHandle)
    {
        // Handle values 0 and -1 count as invalid, and the runtime does not call ReleaseHandle for
        // them.
        this.SetHandle(handle);
    }

    [SecurityCritical]
    protected override bool ReleaseHandle()
    {
        if (this.IsInvalid)
        {
            return true;
        }

        // The result of CloseKey is reported as the release outcome, so false marks the release as
        // failed to the runtime. The raw handle is passed: the runtime has already marked this
        // wrapper closed, so handing the wrapper itself to the native call would fail.
        return Registry.CloseKey(this.handle);
    }
}
