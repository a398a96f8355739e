/*
 * Wraps advapi32 registry and service-control functions in small static methods. The private
 * NativeMethods class holds the P/Invoke declarations that do the native work. The public methods
 * fill in reserved arguments and compute byte counts. They report results as bools, null handles,
 * raw status codes or exceptions, depending on the method. Key handles arrive as RegistryKeyHandle
 * and are passed straight through, so callers must close keys with TryCloseKey and service handles
 * with TryCloseService.
 */
using System;
using System.ComponentModel;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

/// <summary>
/// Tells the runtime to skip its unmanaged-code permission stack walk on each call into the imports
/// below.
/// </summary>
[SuppressUnmanagedCodeSecurity]
internal static class AdvapiHelper
{
	/// <summary>
	/// Raw imports. The registry functions return their Win32 status code, where 0 means success;
	/// SetLastError is still requested on each one.
	/// </summary>
	private static class NativeMethods
	{
		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool CloseServiceHandle(IntPtr handle);
		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr OpenSCManager(string machineName, string databaseName, uint access);
		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr OpenService(IntPtr hSCManager, string lpServiceName, uint dwDesiredAccess);
		/// <summary>
		/// The two RegCloseKey overloads let both raw IntPtr keys and RegistryKeyHandle objects be
		/// closed. Both are marked as not corrupting state, so they can be used inside constrained
		/// execution regions.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true)]
		[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
		public static extern int RegCloseKey(IntPtr hKey);
		[DllImport("advapi32.dll", SetLastError = true)]
		[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
		public static extern int RegCloseKey(RegistryKeyHandle hKey);
		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true, BestFitMapping = false)]
		public static extern int RegCreateKeyEx(RegistryKeyHandle hKey, string lpSubKey, int Reserved, string lpClass, int dwOptions, int samDesired, NativeLayout lpSecurityAttributes, out RegistryKeyHandle hkResult, out int lpdwDisposition);
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
		public static extern int RegDeleteKey(RegistryKeyHandle hKey, string lpSubKey);
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
		public static extern int RegDeleteKeyEx(RegistryKeyHandle hKey, string lpSubKey, int samDesired, int Reserved);
		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern int RegFlushKey(RegistryKeyHandle hKey);
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
		public static extern int RegOpenKeyEx(RegistryKeyHandle hKey, string lpSubKey, int ulOptions, int samDesired, out RegistryKeyHandle hkResult);
		/// <summary>
		/// Only the subkey and value counts are passed by ref; every other output is a nullable
		/// array or pointer, and passing null skips it.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
		public static extern int RegQueryInfoKey(RegistryKeyHandle hkey, [Out] StringBuilder lpClass, int[] lpcbClass, IntPtr lpReserved_MustBeZero, ref int lpcSubKeys, int[] lpcbMaxSubKeyLen, int[] lpcbMaxClassLen, ref int lpcValues, int[] lpcbMaxValueNameLen, int[] lpcbMaxValueLen, int[] lpcbSecurityDescriptor, int[] lpftLastWriteTime);
		/// <summary>
		/// The four RegQueryValueEx overloads differ only in the buffer type (byte array, char
		/// array, int, long). lpcbData is always a size in bytes: the buffer size on input and the
		/// data size on output.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
		public static extern int RegQueryValueEx(RegistryKeyHandle hkey, string lpValueName, int[] lpReserved, ref int lpType, [Out] byte[] lpData, ref int lpcbData);
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
		public static extern int RegQueryValueEx(RegistryKeyHandle hkey, string lpValueName, int[] lpReserved, ref int lpType, [Out] char[] lpData, ref int lpcbData);
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
		public static extern int RegQueryValueEx(RegistryKeyHandle hkey, string lpValueName, int[] lpReserved, ref int lpType, ref int lpData, ref int lpcbData);
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
		public static extern int RegQueryValueEx(RegistryKeyHandle hkey, string lpValueName, int[] lpReserved, ref int lpType, ref long lpData, ref int lpcbData);
		/// <summary>
		/// Matching RegSetValueEx overloads; cbData must be the byte count of the data, which the
		/// wrappers below compute.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
		public static extern int RegSetValueEx(RegistryKeyHandle hKey, string lpValueName, int Reserved, int dwType, byte[] lpData, int cbData);
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
		public static extern int RegSetValueEx(RegistryKeyHandle hKey, string lpValueName, int Reserved, int dwType, ref int lpData, int cbData);
		[DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true, BestFitMapping = false)]
		public static extern int RegSetValueEx(RegistryKeyHandle hKey, string lpValueName, int Reserved, int dwType, ref long lpData, int cbData);
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
		public static extern int RegSetValueEx(RegistryKeyHandle hKey, string lpValueName, int Reserved, int dwType, string lpData, int cbData);
	}

	/// <summary>
	/// True when the native close returns status 0.
	/// </summary>
	public static bool TryCloseKey(IntPtr hKey)
	{
		return NativeMethods.RegCloseKey(hKey) == 0;
	}

	public static bool TryCloseKey(RegistryKeyHandle hKey)
	{
		return NativeMethods.RegCloseKey(hKey) == 0;
	}

	/// <summary>
	/// Service handles use CloseServiceHandle, which reports success as a bool instead of a status
	/// code.
	/// </summary>
	public static bool TryCloseService(IntPtr hSCObject)
	{
		return NativeMethods.CloseServiceHandle(hSCObject);
	}

	/// <summary>
	/// Creates or opens lpSubKey under hKey with samDesired access, passing a fresh NativeLayout as
	/// the security attributes and no class or options. The native status and disposition are not
	/// kept. Failure is detected only from an invalid out handle, in which case null is returned,
	/// so callers must test for null.
	/// </summary>
	public static RegistryKeyHandle CreateKey(RegistryKeyHandle hKey, string lpSubKey, int samDesired)
	{
		NativeLayout lpSecurityAttributes = new NativeLayout();
		RegistryKeyHandle result;
		int lpdwDisposition;
		NativeMethods.RegCreateKeyEx(hKey, lpSubKey, 0, null, 0, samDesired, lpSecurityAttributes, out result, out lpdwDisposition);
		if (result.IsInvalid)
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Deletes lpSubKey with RegDeleteKeyEx, which takes a view flag in samDesired. When that
	/// export is missing, the runtime throws EntryPointNotFoundException at the call and the plain
	/// RegDeleteKey is used instead, which has no samDesired argument. Returns true only on status
	/// 0.
	/// </summary>
	public static bool DeleteKey(RegistryKeyHandle hKey, string lpSubKey, int samDesired)
	{
		int num = 0;
		try
		{
			num = NativeMethods.RegDeleteKeyEx(hKey, lpSubKey, samDesired, 0);
		}
		catch (EntryPointNotFoundException)
		{
			num = NativeMethods.RegDeleteKey(hKey, lpSubKey);
		}
		return num == 0;
	}

	/// <summary>
	/// Calls RegFlushKey and reports whether it returned 0; the handle stays open afterwards.
	/// </summary>
	public static bool TryCloseKey2(RegistryKeyHandle hKey)
	{
		return NativeMethods.RegFlushKey(hKey) == 0;
	}

	/// <summary>
	/// Opens an existing subkey. The two status codes tested below throw SecurityException. Any
	/// other failure leaves an invalid handle and yields null, so a missing key and other errors
	/// look the same to the caller.
	/// </summary>
	public static RegistryKeyHandle OpenKey(RegistryKeyHandle hKey, string lpSubKey, int samDesired)
	{
		RegistryKeyHandle result;
		int num = NativeMethods.RegOpenKeyEx(hKey, lpSubKey, 0, samDesired, out result);
		if (num == 5 || num == 1346)
		{
			throw new SecurityException();
		}
		if (result.IsInvalid)
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// The long access mask is cast to the 32-bit uint the native API takes. The raw handle is
	/// returned as is and is released with TryCloseService.
	/// </summary>
	public static IntPtr OpenServiceManager(string machineName, string dbName, long dwDesiredAccess)
	{
		return NativeMethods.OpenSCManager(machineName, dbName, (uint)dwDesiredAccess);
	}

	public static IntPtr OpenService(IntPtr hSCManager, string serviceName, long dwDesiredAccess)
	{
		return NativeMethods.OpenService(hSCManager, serviceName, (uint)dwDesiredAccess);
	}

	/// <summary>
	/// Asks RegQueryInfoKey for counts only. Unlike the query-value helpers, this method throws a
	/// nonzero status as a Win32Exception carrying that code instead of returning it.
	/// </summary>
	public static int GetSubKeyCount(RegistryKeyHandle hKey)
	{
		int lpcSubKeys = 0;
		int lpcValues = 0;
		int num = NativeMethods.RegQueryInfoKey(hKey, null, null, IntPtr.Zero, ref lpcSubKeys, null, null, ref lpcValues, null, null, null, null);
		if (num != 0)
		{
			throw new Win32Exception(num);
		}
		return lpcSubKeys;
	}

	/// <summary>
	/// Reads a value into the caller's byte array. On input lpcbData is the array size in bytes; on
	/// output it holds the size written, or the size needed when the buffer is too small. A
	/// negative size is clamped to 0. The status code is returned, not thrown, and the value's type
	/// is discarded.
	/// </summary>
	public static int QueryValueBytes(RegistryKeyHandle hKey, string lpValueName, ref byte[] lpData, ref int lpcbData)
	{
		int lpType = 0;
		int result = NativeMethods.RegQueryValueEx(hKey, lpValueName, null, ref lpType, lpData, ref lpcbData);
		if (lpcbData < 0)
		{
			lpcbData = 0;
		}
		return result;
	}

	/// <summary>
	/// Same as QueryValueBytes but for a char array; lpcbData still counts bytes, not chars, so a
	/// 10-char buffer corresponds to 20.
	/// </summary>
	public static int QueryValueChars(RegistryKeyHandle hKey, string lpValueName, ref char[] lpData, ref int lpcbData)
	{
		int lpType = 0;
		int result = NativeMethods.RegQueryValueEx(hKey, lpValueName, null, ref lpType, lpData, ref lpcbData);
		if (lpcbData < 0)
		{
			lpcbData = 0;
		}
		return result;
	}

	/// <summary>
	/// Reads straight into the int; lpcbData tells the API how many bytes lpData can hold.
	/// </summary>
	public static int QueryValueInt(RegistryKeyHandle hKey, string lpValueName, ref int lpData, ref int lpcbData)
	{
		int lpType = 0;
		int result = NativeMethods.RegQueryValueEx(hKey, lpValueName, null, ref lpType, ref lpData, ref lpcbData);
		if (lpcbData < 0)
		{
			lpcbData = 0;
		}
		return result;
	}

	/// <summary>
	/// As QueryValueInt, with an 8-byte long as the target.
	/// </summary>
	public static int QueryValueLong(RegistryKeyHandle hKey, string lpValueName, ref long lpData, ref int lpcbData)
	{
		int lpType = 0;
		int result = NativeMethods.RegQueryValueEx(hKey, lpValueName, null, ref lpType, ref lpData, ref lpcbData);
		if (lpcbData < 0)
		{
			lpcbData = 0;
		}
		return result;
	}

	/// <summary>
	/// Passes a null buffer, so the API fills in only the value's type and its size in bytes; this
	/// can size a buffer before QueryValueBytes or QueryValueChars. Both outs are zeroed first so
	/// they hold defined values even if the call fails.
	/// </summary>
	public static int QueryValueLength(RegistryKeyHandle hKey, string lpValueName, out int lpType, out int lpcbData)
	{
		lpType = 0;
		lpcbData = 0;
		int result = NativeMethods.RegQueryValueEx(hKey, lpValueName, null, ref lpType, (byte[])null, ref lpcbData);
		if (lpcbData < 0)
		{
			lpcbData = 0;
		}
		return result;
	}

	/// <summary>
	/// The byte count comes from the array length, so a null array throws before the native call.
	/// </summary>
	public static int SetValueBytes(RegistryKeyHandle hKey, string lpValueName, int dwType, byte[] lpData)
	{
		return NativeMethods.RegSetValueEx(hKey, lpValueName, 0, dwType, lpData, lpData.Length);
	}

	/// <summary>
	/// The size is two bytes per UTF-16 char plus two for the terminating null: "abc" gives 3*2+2 =
	/// 8 bytes. The checked block turns an overflowing length into an OverflowException instead of
	/// a wrapped negative size.
	/// </summary>
	public static int SetValueString(RegistryKeyHandle hKey, string lpValueName, int dwType, string lpData)
	{
		return NativeMethods.RegSetValueEx(hKey, lpValueName, 0, dwType, lpData, checked((lpData.Length * 2) + 2));
	}

	/// <summary>
	/// Writes exactly 4 bytes; dwType is passed through unchanged, so the caller picks the registry
	/// type.
	/// </summary>
	public static int SetValueInt(RegistryKeyHandle hKey, string lpValueName, int dwType, int lpData)
	{
		return NativeMethods.RegSetValueEx(hKey, lpValueName, 0, dwType, ref lpData, 4);
	}

	/// <summary>
	/// Writes exactly 8 bytes from the long.
	/// </summary>
	public static int SetValueLong(RegistryKeyHandle hKey, string lpValueName, int dwType, long lpData)
	{
		return NativeMethods.RegSetValueEx(hKey, lpValueName, 0, dwType, ref lpData, 8);
	}
}
