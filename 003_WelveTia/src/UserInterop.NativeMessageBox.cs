using System.Runtime.InteropServices;

#pragma warning disable 1591

static partial class UserInterop
{
    internal static partial class NativeMessageBox
    {
        /// <summary>
        /// Unicode MessageBoxW; the returned DialogAction is the button the user pressed.
        /// </summary>
        [DllImport( "user32.dll", EntryPoint = "MessageBoxW", ExactSpelling = true, CharSet = CharSet.Unicode )]

        public static extern DialogAction MessageBoxW( nint hWnd, string text, string caption, MessageBoxFlags type );

        /// <summary>
        /// user32 MB_* style bits that LicenseExtensions combines.
        /// </summary>
        [System.Flags]
        internal enum MessageBoxFlags : uint
        {
            AbortRetryIgnore = 0x00000002,
            IconWarning = 0x00000030,
            SystemModal = 0x00001000,
        }

        /// <summary>
        /// user32 ID* button results that LicenseExtensions tells apart.
        /// </summary>
        internal enum DialogAction
        {
            Abort = 3,
            Retry = 4,
            Ignore = 5,
        }
    }
}
