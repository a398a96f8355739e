/*
 * Event data carrying a license status; SetNotification can replace the value after construction,
 * and the constructor goes through it as well.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace PlcAccess
{
    [Preserve]
    internal sealed class NotificationEventArgs : EventArgs
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LicenseStatus _notification;

        public NotificationEventArgs(LicenseStatus context)
        {
            SetNotification(context);
        }

        public LicenseStatus GetNotification()
        {
            return _notification;
        }

        public void SetNotification(LicenseStatus value)
        {
            _notification = value;
        }
    }
}
