using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;

internal static class ModuleLoader
{
 /// <summary>
 /// On Unix, one dlerror call clears any pending loader error so a later failure message belongs to
 /// this loader; failures here are ignored.
 /// </summary>
 static ModuleLoader() { if (!MachineId.IsWindows()) { try { DynamicLoaderInterop.LibDl.dlerror(); } catch { } } }
 /// <summary>
 /// On Unix, flag 258 is passed to dlopen; when it fails the loader's message, or a fixed fallback
 /// text if there is none, becomes the ArgumentException message.
 /// </summary>
 public static void RequireModule(string path) { if (MachineId.IsWindows()) { if (PlcAccess.ConsoleHost.NativeMethods.LoadLibraryW(path) == IntPtr.Zero) { throw new global::System.ComponentModel.Win32Exception(); } } else if (DynamicLoaderInterop.LibDl.dlopen(path, 258) == IntPtr.Zero) { IntPtr errorPointer = DynamicLoaderInterop.LibDl.dlerror(); string message = ((errorPointer == IntPtr.Zero) ? null : Marshal.PtrToStringAnsi(errorPointer)); if (message == null) message = StringResolver.GetString(1596900689); throw new global::System.ArgumentException(message); } }
}
