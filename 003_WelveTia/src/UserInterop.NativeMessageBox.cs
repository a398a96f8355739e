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
    }
}
