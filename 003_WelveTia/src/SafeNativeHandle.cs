using Microsoft.Win32.SafeHandles;
using System;
using System.Security;

[SecurityCritical]
internal sealed class SafeNativeHandle : SafeHandleZeroOrMinusOneIsInvalid
{
    [SecurityCritical]
    public SafeNativeHandle() : base(ownsHandle: true)
    {

    }

    [SecurityCritical]
    public SafeNativeHandle(IntPtr value) : this(value, ownsHandle: true)
    {

    }

    [SecurityCritical]
    public SafeNativeHandle(IntPtr value, Boolean ownsHandle) : base(ownsHandle)
    {
        SetHandle(value);
    }

    [SecurityCritical]
    protected override bool ReleaseHandle()
    {
        // Already closed counts as released; otherwise RegistryApi.CloseRegistryKey's result is returned, and
        // false signals a failed release.
        return IsClosed || RegistryApi.CloseRegistryKey(this);
    }
}
