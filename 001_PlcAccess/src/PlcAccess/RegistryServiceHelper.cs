/*
 * Wraps advapi32 registry and service-control calls in small static methods. Registry functions
 * return a Win32 status where 0 means success, and most wrappers either compare it to 0 or return
 * it as is. OpenKey and CreateKey turn an invalid handle into null, so callers test for null
 * instead of a status code. OpenKey turns two error codes into SecurityException, and
 * GetSubKeyCount throws Win32Exception on any failure. Registry keys travel as SafeNativeHandle,
 * while service-manager and service handles are raw IntPtr values that callers close with
 * TryCloseServiceHandle.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
namespace PlcAccess
{
    [SuppressUnmanagedCodeSecurity]
    internal static class RegistryServiceHelper
    {
        private static class NativeMethods
        {
            /// <summary>
            /// The service functions report failure by returning false or a zero handle.
            /// SetLastError = true keeps the error code available to Marshal.GetLastWin32Error.
            /// </summary>
            [DllImport("advapi32.dll", EntryPoint = "CloseServiceHandle", CharSet = CharSet.Unicode, SetLastError = true)]
            public static extern bool CloseServiceHandle(IntPtr handle);
            [DllImport("advapi32.dll", EntryPoint = "OpenSCManager", CharSet = CharSet.Unicode, SetLastError = true)]
            public static extern IntPtr OpenSCManager(string machineName, string databaseName, uint access);
            [DllImport("advapi32.dll", EntryPoint = "OpenService", CharSet = CharSet.Unicode, SetLastError = true)]
            public static extern IntPtr OpenService(IntPtr manager, string serviceName, uint access);
            /// <summary>
            /// The two RegCloseKey overloads bind to the same export: one takes a raw IntPtr, the
            /// other a SafeNativeHandle.
            /// </summary>
            [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
            [DllImport("advapi32.dll", EntryPoint = "RegCloseKey", SetLastError = true)]
            public static extern int RegCloseKey(IntPtr key);
            [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
            [DllImport("advapi32.dll", EntryPoint = "RegCloseKey", SetLastError = true)]
            public static extern int RegCloseKey(SafeNativeHandle key);
            [DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CharSet = CharSet.Unicode, SetLastError = true, BestFitMapping = false)]
            public static extern int RegCreateKeyEx(SafeNativeHandle key, string subKey, int reserved, string className, int options, int access, vd securityAttributes, out SafeNativeHandle result, out int disposition);
            [DllImport("advapi32.dll", EntryPoint = "RegDeleteKey", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
            public static extern int RegDeleteKey(SafeNativeHandle key, string subKey);
            /// <summary>
            /// RegDeleteKeyEx adds an access argument; DeleteKey falls back to RegDeleteKey when
            /// this export cannot be found.
            /// </summary>
            [DllImport("advapi32.dll", EntryPoint = "RegDeleteKeyEx", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
            public static extern int RegDeleteKeyEx(SafeNativeHandle key, string subKey, int access, int reserved);
            [DllImport("advapi32.dll", EntryPoint = "RegFlushKey", SetLastError = true)]
            public static extern int RegFlushKey(SafeNativeHandle key);
            [DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
            public static extern int RegOpenKeyEx(SafeNativeHandle key, string subKey, int options, int access, out SafeNativeHandle result);
            /// <summary>
            /// The optional outputs are declared as int[] so that null can be passed for the ones a
            /// caller does not need.
            /// </summary>
            [DllImport("advapi32.dll", EntryPoint = "RegQueryInfoKey", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
            public static extern int RegQueryInfoKey(SafeNativeHandle key, [Out] StringBuilder className, int[] classLength, IntPtr reserved, ref int subKeyCount, int[] maxSubKeyLength, int[] maxClassLength, ref int valueCount, int[] maxValueNameLength, int[] maxValueLength, int[] securityDescriptorLength, int[] lastWriteTime);
            /// <summary>
            /// The four RegQueryValueEx overloads differ only in the buffer type. size is always a
            /// byte count: the buffer size on input, and the bytes written or required on output.
            /// </summary>
            [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
            public static extern int RegQueryValueEx(SafeNativeHandle key, string valueName, int[] reserved, ref int type, [Out] byte[] data, ref int size);
            [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
            public static extern int RegQueryValueEx(SafeNativeHandle key, string valueName, int[] reserved, ref int type, [Out] char[] data, ref int size);
            [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
            public static extern int RegQueryValueEx(SafeNativeHandle key, string valueName, int[] reserved, ref int type, ref int data, ref int size);
            [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
            public static extern int RegQueryValueEx(SafeNativeHandle key, string valueName, int[] reserved, ref int type, ref long data, ref int size);
            /// <summary>
            /// As with the query overloads, these RegSetValueEx overloads differ only in how the
            /// data is marshaled, and size is always in bytes.
            /// </summary>
            [DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
            public static extern int RegSetValueEx(SafeNativeHandle key, string valueName, int reserved, int type, byte[] data, int size);
            [DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
            public static extern int RegSetValueEx(SafeNativeHandle key, string valueName, int reserved, int type, ref int data, int size);
            [DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = CharSet.Unicode, SetLastError = true, BestFitMapping = false)]
            public static extern int RegSetValueEx(SafeNativeHandle key, string valueName, int reserved, int type, ref long data, int size);
            /// <summary>
            /// Under CharSet.Auto the string is marshaled as UTF-16 on Windows, which is why
            /// WriteStringValue passes two bytes per character.
            /// </summary>
            [DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
            public static extern int RegSetValueEx(SafeNativeHandle key, string valueName, int reserved, int type, string data, int size);
        }
        /// <summary>
        /// This and the next close method return true only when RegCloseKey returns 0.
        /// </summary>
        public static bool TryCloseKeyHandle(IntPtr handle)
        {
            return RegistryServiceHelper.NativeMethods.RegCloseKey(handle) == 0;
        }
        public static bool TryCloseKey(SafeNativeHandle key)
        {
            return RegistryServiceHelper.NativeMethods.RegCloseKey(key) == 0;
        }
        public static bool TryCloseServiceHandle(IntPtr handle)
        {
            // Passes on the bool from CloseServiceHandle; false means the close failed, with the
            // reason in the last error.
            return RegistryServiceHelper.NativeMethods.CloseServiceHandle(handle);
        }
        public static SafeNativeHandle CreateKey(SafeNativeHandle key, string subKey, int access)
        {
            vd lpSecurityAttributes = new vd();
            // Passes 0 for reserved, no class name and no options. Success is judged by the
            // returned handle, not by the status code, and disposition goes unused.
            RegistryServiceHelper.NativeMethods.RegCreateKeyEx(key, subKey, 0, (string)null, 0, access, lpSecurityAttributes, out SafeNativeHandle handle, out int disposition);
            if (handle.IsInvalid)
            {
                // An invalid handle becomes null, so a null result means the key was not created
                // or opened.
                handle = null;
            }
            return handle;
        }
        public static bool DeleteKey(SafeNativeHandle key, string subKey, int access)
        {
            int error = 0;
            try
            {
                // RegDeleteKeyEx comes first; if advapi32 does not export it, the catch falls back
                // to RegDeleteKey, which takes no access argument.
                error = RegistryServiceHelper.NativeMethods.RegDeleteKeyEx(key, subKey, access, 0);
            }
            catch (EntryPointNotFoundException)
            {
                error = RegistryServiceHelper.NativeMethods.RegDeleteKey(key, subKey);
            }
            // Returns true only when whichever call ran returned 0.
            return error == 0;
        }
        public static bool TryFlushKey(SafeNativeHandle key)
        {
            return RegistryServiceHelper.NativeMethods.RegFlushKey(key) == 0;
        }
        public static SafeNativeHandle OpenKey(SafeNativeHandle key, string subKey, int access)
        {
            int error = RegistryServiceHelper.NativeMethods.RegOpenKeyEx(key, subKey, 0, access, out SafeNativeHandle handle);
            // These two codes become a SecurityException. Any other failure falls through to the
            // invalid-handle check below and returns null.
            if (error == 5 || error == 1346)
            {
                throw new SecurityException();
            }
            if (handle.IsInvalid)
            {
                handle = null;
            }
            return handle;
        }
        public static IntPtr OpenServiceManager(string machineName, string databaseName, long access)
        {
            // The long access value is cast to uint without a check, so only the low 32 bits are
            // kept; for example, 0x100000001 becomes 1. This method and OpenService return the raw
            // handle, which is zero on failure.
            return RegistryServiceHelper.NativeMethods.OpenSCManager(machineName, databaseName, (uint)access);
        }
        public static IntPtr OpenService(IntPtr manager, string serviceName, long access)
        {
            return RegistryServiceHelper.NativeMethods.OpenService(manager, serviceName, (uint)access);
        }
        public static int GetSubKeyCount(SafeNativeHandle key)
        {
            int num = 0;
            int num2 = 0;
            // Only the subkey count and the value count are requested, and the value count is not
            // returned. A non-zero status throws Win32Exception.
            int error = RegistryServiceHelper.NativeMethods.RegQueryInfoKey(key, (StringBuilder)null, (int[])null, IntPtr.Zero, ref num, (int[])null, (int[])null, ref num2, (int[])null, (int[])null, (int[])null, (int[])null);
            if (error != 0)
            {
                throw new Win32Exception(error);
            }
            return num;
        }
        public static int ReadBinaryValue(SafeNativeHandle key, string valueName, ref byte[] data, ref int size)
        {
            int num = 0;
            // The value's type comes back in a local that is not returned. size goes in as the
            // buffer's byte length and comes back as the bytes written or required.
            int result = RegistryServiceHelper.NativeMethods.RegQueryValueEx(key, valueName, (int[])null, ref num, data, ref size);
            // A negative size is clamped to 0. The same clamp follows each of the read wrappers
            // below.
            if (size < 0)
            {
                size = 0;
            }
            return result;
        }
        public static int ReadCharValue(SafeNativeHandle key, string valueName, ref char[] data, ref int size)
        {
            int num = 0;
            int result = RegistryServiceHelper.NativeMethods.RegQueryValueEx(key, valueName, (int[])null, ref num, data, ref size);
            if (size < 0)
            {
                size = 0;
            }
            return result;
        }
        public static int ReadDwordValue(SafeNativeHandle key, string valueName, ref int data, ref int size)
        {
            int num = 0;
            int result = RegistryServiceHelper.NativeMethods.RegQueryValueEx(key, valueName, (int[])null, ref num, ref data, ref size);
            if (size < 0)
            {
                size = 0;
            }
            return result;
        }
        public static int ReadQwordValue(SafeNativeHandle key, string valueName, ref long data, ref int size)
        {
            int num = 0;
            int result = RegistryServiceHelper.NativeMethods.RegQueryValueEx(key, valueName, (int[])null, ref num, ref data, ref size);
            if (size < 0)
            {
                size = 0;
            }
            return result;
        }
        public static int ReadDwordOut(SafeNativeHandle key, string valueName, out int type, out int size)
        {
            type = 0;
            size = 0;
            // A null buffer asks only for the type and the required size; for example, a four-byte
            // value reports size 4. This works for any value type, whatever the method's name
            // says.
            int result = RegistryServiceHelper.NativeMethods.RegQueryValueEx(key, valueName, (int[])null, ref type, (byte[])null, ref size);
            if (size < 0)
            {
                size = 0;
            }
            return result;
        }
        public static int WriteBinaryValue(SafeNativeHandle key, string valueName, int type, byte[] data)
        {
            // size is the full array length in bytes.
            return RegistryServiceHelper.NativeMethods.RegSetValueEx(key, valueName, 0, type, data, data.Length);
        }
        public static int WriteStringValue(SafeNativeHandle key, string valueName, int type, string data)
        {
            // The size is two bytes per UTF-16 character plus two for the terminating null; for
            // example, "abc" gives 3 × 2 + 2 = 8. checked throws OverflowException for an
            // extremely long string.
            return RegistryServiceHelper.NativeMethods.RegSetValueEx(key, valueName, 0, type, data, checked(data.Length * 2 + 2));
        }
        public static int WriteDwordValue(SafeNativeHandle key, string valueName, int type, int data)
        {
            // Fixed sizes are used: 4 bytes for the int here and 8 bytes for the long below.
            return RegistryServiceHelper.NativeMethods.RegSetValueEx(key, valueName, 0, type, ref data, 4);
        }
        public static int WriteQwordValue(SafeNativeHandle key, string valueName, int type, long data)
        {
            return RegistryServiceHelper.NativeMethods.RegSetValueEx(key, valueName, 0, type, ref data, 8);
        }
    }
}
