/// <summary>
/// The attribute skips the runtime security stack walk on each native call into advapi32.
/// </summary>
[System.Security.SuppressUnmanagedCodeSecurity]
internal static class RegistryApi {
    /// <summary>
    /// Both RegCloseKey overloads return a Win32 error code, where zero means success; the bool
    /// results here only report that.
    /// </summary>
    public static bool CloseRegistryHandle(nint handle) {
        return RegistryApi.NativeMethods.RegCloseKey(handle) == 0;
    }
    public static bool CloseRegistryKey(SafeNativeHandle key) {
        return RegistryApi.NativeMethods.RegCloseKey(key) == 0;
    }
    /// <summary>
    /// CloseServiceHandle returns a Win32 BOOL, so the result passes through unchanged rather than
    /// being compared with zero.
    /// </summary>
    public static bool CloseServiceHandle(nint handle) {
        return RegistryApi.NativeMethods.CloseServiceHandle(handle);
    }
    /// <summary>
    /// Returns null instead of an invalid handle when the key cannot be created or opened. The
    /// caller owns the returned handle and must close or dispose it.
    /// </summary>
    public static SafeNativeHandle CreateRegistryKey(SafeNativeHandle key, string subKey, int access) {
        NativeRecord securityAttributes = new NativeRecord();
        SafeNativeHandle result;
        int disposition;
        // The error code and disposition are not checked; failure is seen only through an invalid
        // result handle. Disposition tells whether the key was created or already existed.
        RegistryApi.NativeMethods.RegCreateKeyEx(key, subKey, 0, null, 0, access, securityAttributes, out result, out disposition);
        if (result.IsInvalid) {
            result = null;
        }
        return result;
    }
    /// <summary>
    /// Returns true only when the native call reports error code zero.
    /// </summary>
    public static bool DeleteRegistryKey(SafeNativeHandle key, string subKey, int access) {
        int errorCode = 0;
        try {
            errorCode = RegistryApi.NativeMethods.RegDeleteKeyEx(key, subKey, access, 0);
        } catch (System.EntryPointNotFoundException) {
            errorCode = RegistryApi.NativeMethods.RegDeleteKey(key, subKey);
        }
        return errorCode == 0;
    }
    public static bool FlushRegistryKey(SafeNativeHandle key) {
        return RegistryApi.NativeMethods.RegFlushKey(key) == 0;
    }
    /// <summary>
    /// Access denial is raised as an exception. Every other failure yields null, so callers must
    /// check for null as well as catch.
    /// </summary>
    public static SafeNativeHandle OpenRegistryKey(SafeNativeHandle key, string subKey, int access) {
        int errorCode;
        SafeNativeHandle result;
        errorCode = RegistryApi.NativeMethods.RegOpenKeyEx(key, subKey, 0, access, out result);
        // 5 is ERROR_ACCESS_DENIED and 1346 is ERROR_BAD_IMPERSONATION_LEVEL; both mean the caller
        // lacks the rights for this key.
        if (errorCode == 5 || errorCode == 1346) {
            throw new System.Security.SecurityException();
        }
        if (result.IsInvalid) {
            result = null;
        }
        return result;
    }
    /// <summary>
    /// Returns the raw service-manager handle, or zero on failure. The caller must release a
    /// nonzero handle with CloseServiceHandle.
    /// </summary>
    public static nint OpenServiceManager(string machineName, string databaseName, long access) {
        // The long access mask is narrowed to uint; bits above 32 are dropped.
        return RegistryApi.NativeMethods.OpenSCManager(machineName, databaseName, (uint)access);
    }
    public static nint OpenService(nint serviceManager, string serviceName, long access) {
        return RegistryApi.NativeMethods.OpenService(serviceManager, serviceName, (uint)access);
    }
    /// <summary>
    /// Raises Win32Exception on any nonzero error code. The value count is fetched by the same call
    /// but discarded.
    /// </summary>
    public static int GetSubKeyCount(SafeNativeHandle key) {
        int subKeyCount = 0;
        int valueCount = 0;
        // Null arrays and a zero reserved pointer tell the API to skip those outputs.
        int errorCode = RegistryApi.NativeMethods.RegQueryInfoKey(key, null, null, System.IntPtr.Zero, ref subKeyCount, null, null, ref valueCount, null, null, null, null);
        if (errorCode != 0) {
            throw new System.ComponentModel.Win32Exception(errorCode);
        }
        return subKeyCount;
    }
    /// <summary>
    /// On entry, size is the capacity of data in bytes. On return it is the byte count written or
    /// needed, and it is clamped to zero if negative. The native error code is returned unchanged,
    /// so a buffer that is too small is reported through that code, not by an exception.
    /// </summary>
    public static int QueryRegistryBytes(SafeNativeHandle key, string valueName, ref byte[] data, ref int size) {
        int valueType = 0;
        int result = RegistryApi.NativeMethods.RegQueryValueEx(key, valueName, null, ref valueType, data, ref size);
        if (size < 0) {
            size = 0;
        }
        return result;
    }
    /// <summary>
    /// Same contract as QueryRegistryBytes, but size still counts bytes, not chars; for example, a
    /// 10-char buffer has a size of 20.
    /// </summary>
    public static int QueryRegistryChars(SafeNativeHandle key, string valueName, ref char[] data, ref int size) {
        int valueType = 0;
        int result = RegistryApi.NativeMethods.RegQueryValueEx(key, valueName, null, ref valueType, data, ref size);
        if (size < 0) {
            size = 0;
        }
        return result;
    }
    /// <summary>
    /// Callers pass a size of 4 for a DWORD value.
    /// </summary>
    public static int QueryRegistryInt(SafeNativeHandle key, string valueName, ref int data, ref int size) {
        int valueType = 0;
        int result = RegistryApi.NativeMethods.RegQueryValueEx(key, valueName, null, ref valueType, ref data, ref size);
        if (size < 0) {
            size = 0;
        }
        return result;
    }
    /// <summary>
    /// Callers pass a size of 8 for a QWORD value.
    /// </summary>
    public static int QueryRegistryLong(SafeNativeHandle key, string valueName, ref long data, ref int size) {
        int valueType = 0;
        int result = RegistryApi.NativeMethods.RegQueryValueEx(key, valueName, null, ref valueType, ref data, ref size);
        if (size < 0) {
            size = 0;
        }
        return result;
    }
    /// <summary>
    /// Passing a null buffer asks only for the type and the byte size, so a caller can allocate
    /// before calling QueryRegistryBytes or QueryRegistryChars.
    /// </summary>
    public static int QueryRegistryValueSize(SafeNativeHandle key, string valueName, out int valueType, out int size) {
        valueType = 0;
        size = 0;
        int result = RegistryApi.NativeMethods.RegQueryValueEx(key, valueName, null, ref valueType, (byte[])null, ref size);
        if (size < 0) {
            size = 0;
        }
        return result;
    }
    /// <summary>
    /// Writes all of data; a null array throws before the native call.
    /// </summary>
    public static int SetRegistryBytes(SafeNativeHandle key, string valueName, int valueType, byte[] data) {
        return RegistryApi.NativeMethods.RegSetValueEx(key, valueName, 0, valueType, data, data.Length);
    }
    /// <summary>
    /// The size is in bytes and includes the terminating NUL of a UTF-16 string. For example, "abc"
    /// gives 3 * 2 + 2 = 8. Checked arithmetic throws OverflowException for strings too long to
    /// express in an int.
    /// </summary>
    public static int SetRegistryString(SafeNativeHandle key, string valueName, int valueType, string data) {
        return RegistryApi.NativeMethods.RegSetValueEx(key, valueName, 0, valueType, data, checked(data.Length * 2 + 2));
    }
    /// <summary>
    /// The size is fixed at 4 bytes to match the width of a DWORD.
    /// </summary>
    public static int SetRegistryInt(SafeNativeHandle key, string valueName, int valueType, int data) {
        return RegistryApi.NativeMethods.RegSetValueEx(key, valueName, 0, valueType, ref data, 4);
    }
    /// <summary>
    /// The size is fixed at 8 bytes to match the width of a QWORD.
    /// </summary>
    public static int SetRegistryLong(SafeNativeHandle key, string valueName, int valueType, long data) {
        return RegistryApi.NativeMethods.RegSetValueEx(key, valueName, 0, valueType, ref data, 8);
    }
    /// <summary>
    /// Every string-taking import uses the Unicode or Auto charset, which maps to the W entry
    /// points on Windows, so the byte sizes above assume UTF-16.
    /// </summary>
    private static class NativeMethods {
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "CloseServiceHandle", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern bool CloseServiceHandle(nint handle);
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "OpenSCManager", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern nint OpenSCManager(string machineName, string databaseName, uint access);
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "OpenService", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern nint OpenService(nint serviceManager, string serviceName, uint access);
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegCloseKey", SetLastError = true)]
        [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
        public static extern int RegCloseKey(nint key);
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegCloseKey", SetLastError = true)]
        [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
        public static extern int RegCloseKey(SafeNativeHandle key);
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true, BestFitMapping = false)]
        public static extern int RegCreateKeyEx(SafeNativeHandle key, string subKey, int reserved, string className, int options, int access, NativeRecord securityAttributes, out SafeNativeHandle result, out int disposition);
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegDeleteKey", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true, BestFitMapping = false)]
        public static extern int RegDeleteKey(SafeNativeHandle key, string subKey);
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegDeleteKeyEx", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true, BestFitMapping = false)]
        public static extern int RegDeleteKeyEx(SafeNativeHandle key, string subKey, int access, int reserved);
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegFlushKey", SetLastError = true)]
        public static extern int RegFlushKey(SafeNativeHandle key);
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true, BestFitMapping = false)]
        public static extern int RegOpenKeyEx(SafeNativeHandle key, string subKey, int options, int access, out SafeNativeHandle result);
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegQueryInfoKey", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true, BestFitMapping = false)]
        public static extern int RegQueryInfoKey(SafeNativeHandle key, [System.Runtime.InteropServices.Out] System.Text.StringBuilder className, int[] classNameLength, nint reserved, ref int subKeyCount, int[] maxSubKeyLength, int[] maxClassLength, ref int valueCount, int[] maxValueNameLength, int[] maxValueLength, int[] securityDescriptorLength, int[] lastWriteTime);
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true, BestFitMapping = false)]
        public static extern int RegQueryValueEx(SafeNativeHandle key, string valueName, int[] reserved, ref int valueType, [System.Runtime.InteropServices.Out] byte[] data, ref int size);
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true, BestFitMapping = false)]
        public static extern int RegQueryValueEx(SafeNativeHandle key, string valueName, int[] reserved, ref int valueType, [System.Runtime.InteropServices.Out] char[] data, ref int size);
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true, BestFitMapping = false)]
        public static extern int RegQueryValueEx(SafeNativeHandle key, string valueName, int[] reserved, ref int valueType, ref int data, ref int size);
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true, BestFitMapping = false)]
        public static extern int RegQueryValueEx(SafeNativeHandle key, string valueName, int[] reserved, ref int valueType, ref long data, ref int size);
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true, BestFitMapping = false)]
        public static extern int RegSetValueEx(SafeNativeHandle key, string valueName, int reserved, int valueType, byte[] data, int size);
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true, BestFitMapping = false)]
        public static extern int RegSetValueEx(SafeNativeHandle key, string valueName, int reserved, int valueType, ref int data, int size);
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true, BestFitMapping = false)]
        public static extern int RegSetValueEx(SafeNativeHandle key, string valueName, int reserved, int valueType, ref long data, int size);
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true, BestFitMapping = false)]
        public static extern int RegSetValueEx(SafeNativeHandle key, string valueName, int reserved, int valueType, string data, int size);
    }
}
