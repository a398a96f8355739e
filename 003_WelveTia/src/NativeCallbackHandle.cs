using System;

/// <summary>
/// Installs a hook on the current thread that invokes a callback once and then removes itself.
/// This class cannot be inherited.
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1063:Implement IDisposable correctly", Justification = "<Pending>")]
[System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1001:Types that own disposable fields should be disposable", Justification = "<Pending>")]
internal sealed class NativeCallbackHandle : IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private HandleCallback callback;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private IntPtr hookHandle;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private HookType hookType;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly HandleResolver hookProc;

    /// <summary>
    /// Initializes a new instance of the <see cref="NativeCallbackHandle"/> class.
    /// </summary>
    /// <param name="hookType">The type of the hook to install.</param>
    /// <param name="callback">The callback invoked when the hook is called.</param>
    private NativeCallbackHandle(HookType hookType, HandleCallback callback)
    {
        this.hookType = hookType;
        this.callback = callback;

        uint threadId = PlcAccess.ConsoleHost.NativeMethods.GetCurrentThreadId();

        // The delegate is kept in a readonly field so that it stays reachable for as long as the
        // native hook may call it.
        this.hookProc = new HandleResolver(this.HookProc);
        // The hook is installed only on the calling thread. A zero handle means installation
        // failed, and Dispose then does nothing.
        this.hookHandle = PlcAccess.NativeMethods.User32Imports.SetWindowsHookEx(this.hookType, this.hookProc, IntPtr.Zero, threadId);
    }

    /// <summary>
    /// Finalizes an instance of the <see cref="NativeCallbackHandle"/> class.
    /// </summary>
    ~NativeCallbackHandle()
    {
        this.Dispose(false);
    }

    public HookType GetOwner() => this.hookType;

    /// <summary>
    /// Creates a new <see cref="NativeCallbackHandle"/> instance by specifying the hook type and the callback.
    /// </summary>
    /// <param name="hookType">The type of the hook to install.</param>
    /// <param name="callback">The callback invoked when the hook is called.</param>
    /// <returns>The newly created <see cref="NativeCallbackHandle"/> object.</returns>
    public static NativeCallbackHandle Create(HookType hookType, HandleCallback callback)
    {
        ArgumentGuard.ValidateNotNull(callback, nameof(callback), false);

        return new NativeCallbackHandle(hookType, callback);
    }

    /// <summary>
    /// Removes the hook.
    /// </summary>
    public void Release()
    {
        this.Dispose(true);
    }

    /// <summary>
    /// Disposes this instance.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);

        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        // Clearing the handle to zero makes a second Release or Dispose do nothing.
        if (this.hookHandle != IntPtr.Zero)
        {
            // Clearing the callback stops HookProc from invoking it again while the unhook is in
            // progress.
            this.callback = null;

            PlcAccess.NativeMethods.User32Imports.UnhookWindowsHookEx(this.hookHandle);
            this.hookHandle = IntPtr.Zero;
        }
    }

    private IntPtr HookProc(int code, IntPtr wParam, IntPtr lParam)
    {
        // Negative codes are passed on without invoking the callback. The callback runs at most
        // once, because Release follows it even if it throws.
        if (code >= 0 && this.callback != null)
        {
            try
            {
                this.callback.Invoke(code, wParam, lParam);
            }
            finally
            {
                this.Release();
            }
        }

        // After Release the handle is zero, so CallNextHookEx receives IntPtr.Zero on the call
        // that triggered the callback.
        return PlcAccess.NativeMethods.User32Imports.CallNextHookEx(this.hookHandle, code, wParam, lParam);
    }
}
