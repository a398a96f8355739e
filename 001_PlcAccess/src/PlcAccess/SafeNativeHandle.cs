/*
 * Owns a native handle, treats 0 and -1 as invalid, and releases it through
 * RegistryServiceHelper.TryCloseKey. The parameterless constructor owns a handle that is set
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
			// An already closed handle reports success without being closed again.
			if (base.IsClosed)
			{
				return true;
			}
			return RegistryServiceHelper.TryCloseKey(this);
		}
    }
}
