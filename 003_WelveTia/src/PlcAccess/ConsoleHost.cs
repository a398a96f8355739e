/*
 * Wraps Win32 console calls through the nested NativeMethods P/Invoke declarations: attaching to
 * the parent's console when the process has none, freeing the console, and reading the OEM code
 * page. NativeMethods also exposes LoadLibraryW, which ModuleLoader uses to load libraries on
 * Windows.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;

namespace PlcAccess
{
    [SuppressUnmanagedCodeSecurity]
    internal static class ConsoleHost
    {
        /// <summary>
        /// Attaching only when GetConsoleWindow reports no window leaves processes that already own
        /// a console alone; -1 asks Windows for the parent process's console, and the result of the
        /// call is ignored.
        /// </summary>
        public static void AttachConsoleIfDetached()
        {
            if (IsConsoleDetached())
                NativeMethods.AttachConsole(-1);
        }

        public static bool IsConsoleDetached()
        {
            return NativeMethods.GetConsoleWindow() == IntPtr.Zero;
        }

        /// <summary>
        /// SetLastError on the import is what lets Marshal.GetLastWin32Error report the reason for
        /// the failure here.
        /// </summary>
        public static void FreeConsoleOrThrow()
        {
            if (!NativeMethods.FreeConsole())
                throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// Windows CE keeps GetOEMCP in coreloc.dll rather than kernel32.dll, hence the platform
        /// check and the separate import; the returned number is cast straight to ConsoleCodePage.
        /// </summary>
        public static ConsoleCodePage GetConsoleCodePage()
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
                return (ConsoleCodePage)(int)NativeMethods.GetOEMCPWinCE();
            else
                return (ConsoleCodePage)(int)NativeMethods.GetOEMCP();
        }

        internal static class NativeMethods
        {
            [DllImport("kernel32.dll", EntryPoint = "AttachConsole", SetLastError = true)]
            public static extern bool AttachConsole(int processId);

            [DllImport("kernel32.dll", EntryPoint = "FreeConsole", SetLastError = true)]
            public static extern bool FreeConsole();

            [DllImport("kernel32.dll", EntryPoint = "GetConsoleWindow", SetLastError = true)]
            public static extern IntPtr GetConsoleWindow();

            [DllImport("kernel32.dll", EntryPoint = "GetCurrentThreadId", SetLastError = true)]
            public static extern uint GetCurrentThreadId();

            [DllImport("kernel32.dll", EntryPoint = "GetOEMCP", SetLastError = true)]
            public static extern uint GetOEMCP();

            [DllImport("coreloc.dll", EntryPoint = "GetOEMCP", SetLastError = true)]
            public static extern uint GetOEMCPWinCE();

            [DllImport("kernel32.dll", EntryPoint = "LoadLibraryW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
            public static extern IntPtr LoadLibraryW(string fileName);
        }
    }
}
