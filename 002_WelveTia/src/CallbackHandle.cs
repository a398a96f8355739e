/*
 * Installs a Windows hook on the calling thread that fires its handler once: the first hook call
 * with a non-negative code runs the handler and then unhooks. Create checks the handler, the
 * constructor installs the hook, and Release or Dispose remove it early. After removal the handler
 * reference is cleared, so later hook calls skip it.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class CallbackHandle : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private NativeCallback callback;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IntPtr hookHandle;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private HookType hookType;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly NativeFunction hookProc;

    private CallbackHandle(HookType type, NativeCallback handler)
    {
        hookType = type;
        callback = handler;
        uint threadId = Kernel32Methods.Kernel32Imports.GetCurrentThreadId();
        // The delegate is kept in a field so the garbage collector cannot collect it while native
        // code still holds the hook procedure pointer.
        hookProc = HookProc;
        hookHandle = NativeMethods.User32Imports.SetWindowsHookEx(hookType, hookProc, IntPtr.Zero, threadId);
    }

    ~CallbackHandle()
    {
        Unhook(false);
    }

    public HookType GetSource()
    {
        return hookType;
    }

    public static CallbackHandle Create(HookType type, NativeCallback handler)
    {
        ArgumentGuard.ValidateNotNull(handler, StringTable.Get(1156735532), false);
        return new CallbackHandle(type, handler);
    }

    public void Release()
    {
        Unhook(true);
    }

    public void Dispose()
    {
        Unhook(true);
        GC.SuppressFinalize(this);
    }

    private void Unhook(bool disposing)
    {
        // Only a live handle is unhooked, and zeroing the handle makes repeat calls do nothing.
        if (hookHandle != IntPtr.Zero)
        {
            callback = null;
            NativeMethods.User32Imports.UnhookWindowsHookEx(hookHandle);
            hookHandle = IntPtr.Zero;
        }
    }

    private IntPtr HookProc(int code, IntPtr wParam, IntPtr lParam)
    {
        // Negative codes are passed straight on without running the handler, as the hook API
        // requires.
        if (code >= 0 && callback != null)
        {
            try
            {
                callback(code, wParam, lParam);
            }
            finally
            {
                // Unhooks even when the handler throws, so the handler runs at most once.
                Release();
            }
        }

        return NativeMethods.User32Imports.CallNextHookEx(hookHandle, code, wParam, lParam);
    }
}
