/*
 * Resolves a Windows known-folder GUID to its path through shell32's SHGetKnownFolderPath, turning
 * any failure into an empty string.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

[SuppressUnmanagedCodeSecurity]
internal static class KnownFolders
{
    private static class NativeMethods
    {
        [DllImport("shell32.dll", EntryPoint = "SHGetKnownFolderPath", CharSet = CharSet.Unicode)]
        public static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid folderId, uint flags, IntPtr token, out string path);
    }

    public static string GetKnownFolderPath(Guid folderId, Environment.SpecialFolderOption option)
    {
        // The option is passed through as native flags, so Create (0x8000) and DoNotVerify
        // (0x4000) reach the call unchanged; any nonzero HRESULT returns an empty string.
        if (NativeMethods.SHGetKnownFolderPath(folderId, (uint)option, IntPtr.Zero, out string path) != 0)
        {
            return string.Empty;
        }

        return path;
    }
}
