/*
 * Owns a native handle, treats 0 and -1 as invalid, and releases it through
 * RegistryServiceHelper.TryCloseKeyHandle. The parameterless constructor owns a handle that is set
 * later. Passing ownsHandle as false leaves the handle unreleased by this wrapper.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.Principal;
using Microsoft.Win32.SafeHandles;

namespace PlcAccess
{
	[SecurityCritical]
	internal sealed class SafeNativeHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		[SecurityCritical]
		public SafeNativeHandle() : base(true) {}

		[SecurityCritical]
		public SafeNativeHandle(IntPtr preexistingHandle) : this(preexistingHandle, true) {}

		[SecurityCritical]
		public SafeNativeHandle(IntPtr preexistingHandle, bool ownsHandle) : base(ownsHandle)
		{
			base.SetHandle(preexistingHandle);
		}

		[SecurityCritical]
		protected override bool ReleaseHandle()
		{
			// An invalid handle reports success without being closed.
			if (base.IsInvalid)
			{
				return true;
			}
			// The raw handle is passed: the runtime has already marked this wrapper closed, so
			// handing the wrapper itself to the native call would fail.
			return RegistryServiceHelper.TryCloseKeyHandle(handle);
		}
    }
}
