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
        // An invalid handle counts as released. Otherwise the raw handle goes to
        // RegistryApi.CloseRegistryHandle, as the runtime has already marked this wrapper closed;
        // false signals a failed release.
        return IsInvalid || RegistryApi.CloseRegistryHandle(handle);
    }
}
