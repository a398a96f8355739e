using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Installs a thread-local Windows hook, runs the callback once on the first non-negative hook
/// code, then unhooks itself.
/// </summary>
internal sealed class CallbackHandle : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private HookCallback callback;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private nint hookHandle;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private HookType hookType;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly NativeFunction hookProc;

	private CallbackHandle(HookType hookType, HookCallback callback)
	{
		this.hookType = hookType;
		this.callback = callback;
		uint threadId = ConsoleHost.ConsoleNative.GetCurrentThreadId();
		// Hook applies to the calling thread only; a zero module handle matches a thread-scoped
		// hook. The delegate is kept in a field so the garbage collector cannot collect it while
		// native code still holds its pointer.
		hookProc = OnHook;
		hookHandle = HookInterop.NativeMethods.SetWindowsHookEx(this.hookType, hookProc, IntPtr.Zero, threadId);
	}

	~CallbackHandle()
	{
		Release(false);
	}

	public HookType GetSource()
	{
		return hookType;
	}

	public static CallbackHandle Create(HookType hookType, HookCallback callback)
	{
		Guard.ArgumentNotNull(callback, ResourceStrings2.GetString(-1955392528), false);
		return new CallbackHandle(hookType, callback);
	}

	public void Release()
	{
		Release(true);
	}

	public void Dispose()
	{
		Release(true);
		GC.SuppressFinalize((object)this);
	}

	private void Release(bool disposing)
	{
		// Guard on the handle makes repeated Release or Dispose calls do nothing.
		if (hookHandle != IntPtr.Zero)
		{
			callback = null;
			HookInterop.NativeMethods.UnhookWindowsHookEx(hookHandle);
			hookHandle = IntPtr.Zero;
		}
	}

	private nint OnHook(int code, nint wParam, nint lParam)
	{
		// Negative codes must be passed on untouched; a null callback means this handle has
		// already fired.
		if (code >= 0 && callback != null)
		{
			try
			{
				callback(code, wParam, lParam);
			}
			finally
			{
				// Unhooks even when the callback throws, so it never runs a second time.
				Release();
			}
		}
		// Handle may already be zero here because Release ran just above.
		return HookInterop.NativeMethods.CallNextHookEx(hookHandle, code, wParam, lParam);
	}
}
