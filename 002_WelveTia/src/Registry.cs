/*
 * Wraps advapi32 registry and service-control functions in small static methods, so callers never
 * touch the platform-invoke declarations in the nested NativeMethods class. Keys travel as
 * NativeHandle objects and services as raw IntPtr values. The expected order is to open or create
 * a key, query or set values through it, then release it with CloseKey; OpenServiceManager or
 * OpenService is likewise paired with CloseService. Failures come back as a bool, a passed-through
 * Win32 code or a null handle, and only OpenKey and GetSubKeyCount throw.
 */
using System;
using System.ComponentModel;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

/// <summary>
/// Turns off the per-call stack walk for unmanaged-code permission on every native call made
/// through this class.
/// </summary>
[SuppressUnmanagedCodeSecurity()]
internal static class Registry
{
    /// <summary>
    /// Win32 error codes that OpenKey turns into a SecurityException; every other nonzero result
    /// falls through to the handle check instead.
    /// </summary>
    private const int ErrorAccessDenied = 5;
    private const int ErrorBadImpersonationLevel = 1346;

    /// <returns><see langword="true" /> if operations succeeded, otherwise <see langword="false" />.</returns>
    public static bool CloseKey(IntPtr handle)
    {
        // Registry functions return a Win32 error code, and zero means success.
        return NativeMethods.RegCloseKey(handle) == 0;
    }

    /// <returns><see langword="true" /> if operations succeeded, otherwise <see langword="false" />.</returns>
    public static bool CloseKey(NativeHandle handle)
    {
        return NativeMethods.RegCloseKey(handle) == 0;
    }

    /// <returns><see langword="true" /> if operations succeeded, otherwise <see langword="false" />.</returns>
    public static bool CloseService(IntPtr handle)
    {
        // CloseServiceHandle returns a BOOL rather than an error code, so its result is passed
        // back unchanged; because the import sets last error, a false result's cause can be read
        // with Marshal.GetLastWin32Error.
        return NativeMethods.CloseServiceHandle(handle);
    }

    /// <returns>The handle of the created or opened key, or <see langword="null" /> if it is invalid.</returns>
    public static NativeHandle CreateKey(NativeHandle handle, String subName, int access)
    {
        // A fresh SecurityAttributes goes in as the security argument, with no class string and
        // zero options, so the key is non-volatile.
        SecurityAttributes secAttrs = new SecurityAttributes();
        NativeHandle keyHandle;
        int disp;
        // The return code and the disposition, which tells whether the key was created or already
        // existed, are both discarded; the handle check below is the only failure signal.
        NativeMethods.RegCreateKeyEx(handle, subName, 0, null, 0, access,
            secAttrs, out keyHandle, out disp);

        // An invalid handle becomes null, so callers test for null rather than IsInvalid.
        if (keyHandle.IsInvalid)
            keyHandle = null;

        return keyHandle;
    }

    /// <returns><see langword="true" /> if operations succeeded, otherwise <see langword="false" />.</returns>
    public static bool DeleteKey(NativeHandle handle, string subName, int access)
    {
        int ret = 0;
        try
        {
            // RegDeleteKeyEx takes the access mask so the caller can pick the 32-bit or 64-bit
            // registry view; the last argument is reserved and must be zero.
            ret = NativeMethods.RegDeleteKeyEx(handle, subName, access, 0);
        }
        catch (EntryPointNotFoundException)
        {
            // When advapi32 lacks the RegDeleteKeyEx export, the call throws
            // EntryPointNotFoundException and the older function runs instead; it takes no access
            // mask, so the delete happens in the process's default view.
            ret = NativeMethods.RegDeleteKey(handle, subName);
        }
        return ret == 0;
    }

    /// <returns><see langword="true" /> if operations succeeded, otherwise <see langword="false" />.</returns>
    public static bool FlushKey(NativeHandle handle)
    {
        return NativeMethods.RegFlushKey(handle) == 0;
    }

    /// <returns>
    ///   <para>The opened key handle.</para>
    /// </returns>
    /// <exception cref='SecurityException'>The user does not have the permissions required to access the target registry key.</exception>
    public static NativeHandle OpenKey(NativeHandle handle, String subName, int access)
    {
        int ret;
        NativeHandle result;
        ret = NativeMethods.RegOpenKeyEx(handle, subName, 0, access, out result);

        // Only these two codes throw. A missing key or any other error falls through and comes
        // back as null.
        if (ret == ErrorAccessDenied ||
            ret == ErrorBadImpersonationLevel)
            throw new SecurityException();

        if (result.IsInvalid)
            result = null;

        return result;
    }

    public static IntPtr OpenServiceManager(string machineName, string databaseName, long access)
    {
        // The unchecked cast keeps only the low 32 bits of access and never throws, so 0x100000001
        // becomes 1 and -1 becomes 0xFFFFFFFF. A zero pointer means the open failed, and any other
        // pointer must later go to CloseService.
        return NativeMethods.OpenSCManager(machineName, databaseName, unchecked((uint)access));
    }

    public static IntPtr OpenService(IntPtr handle, string serviceName, long access)
    {
        // handle should come from OpenServiceManager; access is truncated to 32 bits as there, and
        // a zero result means failure.
        return NativeMethods.OpenService(handle, serviceName, unchecked((uint)access));
    }

    public static int GetSubKeyCount(NativeHandle handle)
    {
        int subKeyCount = 0;
        int valueCount = 0;

        // Every output not needed is passed as null, which marshals as a null pointer so the API
        // skips it; the value count is fetched but thrown away.
        int ret = NativeMethods.RegQueryInfoKey(handle, null, null, IntPtr.Zero,
            ref subKeyCount, null, null,
            ref valueCount, null, null, null, null);

        if (ret != 0)
        {
            // Failure here throws, carrying the Win32 code so the message reflects the actual
            // error.
            throw new Win32Exception(ret);
        }

        return subKeyCount;
    }

    /// <summary>
    /// On entry valueLength is the usable size of value in bytes; on return it holds the bytes
    /// stored or, if the buffer was too small, the size needed. The return code comes back
    /// unchecked and the value's type is discarded.
    /// </summary>
    public static int QueryBytes(NativeHandle handle, string name, ref byte[] value, ref int valueLength)
    {
        int type = 0;
        int ret = NativeMethods.RegQueryValueEx(handle, name, null,
            ref type, value, ref valueLength);

        // A negative length is clamped to zero so callers can use it as an array bound without
        // another check.
        if (valueLength < 0)
            valueLength = 0;
        return ret;
    }

    /// <summary>
    /// Same contract as QueryBytes, but valueLength still counts bytes, not chars: in the Unicode
    /// form a 16-element array holds 32 bytes.
    /// </summary>
    public static int QueryChars(NativeHandle handle, string name, ref char[] value, ref int valueLength)
    {
        int type = 0;
        int ret = NativeMethods.RegQueryValueEx(handle, name, null,
            ref type, value, ref valueLength);

        if (valueLength < 0)
            valueLength = 0;
        return ret;
    }

    /// <summary>
    /// valueLength should be 4 on entry so the whole int can be written; a larger stored value
    /// yields a nonzero code. QueryLong follows the same pattern with 8.
    /// </summary>
    public static int QueryInt(NativeHandle handle, string name, ref int value, ref int valueLength)
    {
        int type = 0;
        int ret = NativeMethods.RegQueryValueEx(handle, name, null,
            ref type, ref value, ref valueLength);

        if (valueLength < 0)
            valueLength = 0;
        return ret;
    }

    public static int QueryLong(NativeHandle handle, string name, ref long value, ref int valueLength)
    {
        int type = 0;
        int ret = NativeMethods.RegQueryValueEx(handle, name, null,
            ref type, ref value, ref valueLength);

        if (valueLength < 0)
            valueLength = 0;
        return ret;
    }

    public static int QueryDword(NativeHandle handle, string name, out int type, out int valueLength)
    {
        type = 0;
        valueLength = 0;

        // With a null buffer the API copies no data and only reports the value's type and its size
        // in bytes, so the reported length can size a later QueryBytes or QueryChars call.
        int ret = NativeMethods.RegQueryValueEx(handle, name, null,
            ref type, (byte[])null, ref valueLength);

        if (valueLength < 0)
            valueLength = 0;
        return ret;
    }

    public static int SetBytes(NativeHandle handle, string name, int type, byte[] value)
    {
        // value.Length is the byte count, so a null array throws before any native call is made.
        return NativeMethods.RegSetValueEx(handle, name, 0, type, value, value.Length);
    }

    public static int SetString(NativeHandle handle, string name, int type, string value)
    {
        // The byte count includes the terminating null char: "abc" gives 3 * 2 + 2 = 8. checked
        // turns an overflowing length into an OverflowException instead of a negative size.
        return NativeMethods.RegSetValueEx(handle, name, 0, type, value,
            checked(value.Length * 2 + 2));
    }

    public static int SetDword(NativeHandle handle, string name, int type, int value)
    {
        // value is passed by reference so the API reads its four bytes in place; SetQword does the
        // same with eight.
        return NativeMethods.RegSetValueEx(handle, name, 0, type, ref value, 4);
    }

    public static int SetQword(NativeHandle handle, string name, int type, long value)
    {
        return NativeMethods.RegSetValueEx(handle, name, 0, type, ref value, 8);
    }

    /// <summary>
    /// Raw declarations. The RegQueryValueEx and RegSetValueEx overloads differ only in how the
    /// data argument is marshalled, and the caller's argument type picks the overload.
    /// </summary>
    private static class NativeMethods
    {
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public extern static bool CloseServiceHandle(IntPtr handle);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public extern static IntPtr OpenSCManager(string machineName, string databaseName, uint access);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public extern static IntPtr OpenService(IntPtr handle, string serviceName, uint access);

        /// <summary>
        /// The reliability contract declares that the call does not corrupt state, which allows it
        /// inside a constrained execution region such as handle release code.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        public extern static int RegCloseKey(IntPtr hKey);

        [DllImport("advapi32.dll", SetLastError = true)]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        public extern static int RegCloseKey(NativeHandle handle);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, BestFitMapping = false, SetLastError = true)]
        public extern static int RegCreateKeyEx(NativeHandle hKey,
             string lpSubKey,
             int Reserved,
             string lpClass,
             int dwOptions,
             int samDesired,
             SecurityAttributes lpSecurityAttributes,
             out NativeHandle hkResult,
             out int lpdwDisposition);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, BestFitMapping = false, SetLastError = true)]
        public extern static int RegDeleteKey(NativeHandle hKey, string lpSubKey);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, BestFitMapping = false, SetLastError = true)]
        public extern static int RegDeleteKeyEx(NativeHandle hKey, string lpSubKey, int samDesired, int Reserved);

        [DllImport("advapi32.dll", SetLastError = true)]
        public extern static int RegFlushKey(NativeHandle hKey);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, BestFitMapping = false, SetLastError = true)]
        public extern static int RegOpenKeyEx(NativeHandle hKey,
                                      string lpSubKey,
                                      int ulOptions,
                                      int samDesired,
                                      out NativeHandle hkResult);

        /// <summary>
        /// The array parameters let callers pass null for outputs they do not want; only the two
        /// counts are ref ints because GetSubKeyCount always reads them.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, BestFitMapping = false, SetLastError = true)]
        public extern static int RegQueryInfoKey(NativeHandle hKey,
                                      [Out] StringBuilder lpClass,
                                      int[] lpcbClass,
                                      IntPtr lpReserved_MustBeZero,  // AKA "Reserved"
                                      ref int lpcSubKeys,
                                      int[] lpcbMaxSubKeyLen,
                                      int[] lpcbMaxClassLen,
                                      ref int lpcValues,
                                      int[] lpcbMaxValueNameLen,
                                      int[] lpcbMaxValueLen,
                                      int[] lpcbSecurityDescriptor,
                                      int[] lpftLastWriteTime);

        // Byte[]
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, BestFitMapping = false, SetLastError = true)]
        public extern static int RegQueryValueEx(NativeHandle hKey,
                                              string lpValueName,
                                              int[] lpReserved,
                                              ref int lpType,
                                              [Out] byte[] lpData,
                                              ref int lpcbData);

        // Char[]
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, BestFitMapping = false, SetLastError = true)]
        public extern static int RegQueryValueEx(NativeHandle hKey,
                                              string lpValueName,
                                              int[] lpReserved,
                                              ref int lpType,
                                              [Out] char[] lpData,
                                              ref int lpcbData);

        // 32Bit, int
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, BestFitMapping = false, SetLastError = true)]
        public extern static int RegQueryValueEx(NativeHandle hKey,
                                              string lpValueName,
                                              int[] lpReserved,
                                              ref int lpType,
                                              ref int lpData,
                                              ref int lpcbData);

        // 64Bit, long
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, BestFitMapping = false, SetLastError = true)]
        public extern static int RegQueryValueEx(NativeHandle hKey,
                                              string lpValueName,
                                              int[] lpReserved,
                                              ref int lpType,
                                              ref long lpData,
                                              ref int lpcbData);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, BestFitMapping = false, SetLastError = true)]
        public extern static int RegSetValueEx(NativeHandle hKey,
                                              string lpValueName,
                                              int Reserved,
                                              int dwType,
                                              byte[] lpData,
                                              int cbData);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, BestFitMapping = false, SetLastError = true)]
        public extern static int RegSetValueEx(NativeHandle hKey,
                                              string lpValueName,
                                              int Reserved,
                                              int dwType,
                                              ref int lpData,
                                              int cbData);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, BestFitMapping = false, SetLastError = true)]
        public extern static int RegSetValueEx(NativeHandle hKey,
                                              string lpValueName,
                                              int Reserved,
                                              int dwType,
                                              ref long lpData,
                                              int cbData);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, BestFitMapping = false, SetLastError = true)]
        public extern static int RegSetValueEx(NativeHandle hKey,
                                              string lpValueName,
                                              int Reserved,
                                              int dwType,
                                              string lpData,
                                              int cbData);
    }
}
