/*
 * Wraps user32 calls for a window's bounds, through a Rectangle, and for sending it messages; each
 * wrapper passes its arguments straight to a nested import and returns the native result
 * unchanged. GetWindowRect turns the native right and bottom edges into width and height.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;

namespace PlcAccess {
	[SuppressUnmanagedCodeSecurity]
	internal static class NativeMethods {
		public static bool GetWindowRect(IntPtr handle, ref Rectangle bounds) {
			bool result = NativeMethods.User32Imports.GetWindowRect(handle, ref bounds);
			if (result) {
				bounds = Rectangle.FromLTRB(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			}
			return result;
		}
		public static bool MoveWindowRect(IntPtr handle, Rectangle bounds, bool repaint) => NativeMethods.User32Imports.MoveWindow(handle, bounds.X, bounds.Y, bounds.Width, bounds.Height, repaint);
		/// <summary>
		/// Reinterprets message as uint under unchecked, so a negative value wraps instead of
		/// throwing; -1 becomes 4294967295.
		/// </summary>
		public static IntPtr CallNextHook(IntPtr handle, int message, IntPtr wParam, IntPtr lParam) => NativeMethods.User32Imports.SendMessage(handle, unchecked((uint)message), wParam, lParam);

		/// <summary>
		/// SetLastError lets Marshal.GetLastWin32Error report why a call returned false or a zero
		/// handle.
		/// </summary>
		internal static class User32Imports {
			[DllImport("user32.dll", EntryPoint = "CallNextHookEx", SetLastError = true)]
			public static extern IntPtr CallNextHookEx(IntPtr hook, int code, IntPtr wParam, IntPtr lParam);

			[DllImport("user32.dll", EntryPoint = "GetWindowRect", SetLastError = true)]
			public static extern bool GetWindowRect(IntPtr handle, ref Rectangle bounds);

			[DllImport("user32.dll", EntryPoint = "MoveWindow", SetLastError = true)]
			public static extern bool MoveWindow(IntPtr handle, int x, int y, int width, int height, bool repaint);

			[DllImport("user32.dll", EntryPoint = "SendMessage", SetLastError = true)]
			public static extern IntPtr SendMessage(IntPtr handle, uint message, IntPtr wParam, IntPtr lParam);

			/// <summary>
			/// The procedure delegate must stay referenced while the hook is installed, as the
			/// native pointer does not keep it alive.
			/// </summary>
			[DllImport("user32.dll", EntryPoint = "SetWindowsHookEx", SetLastError = true)]
			public static extern IntPtr SetWindowsHookEx(HookType hookType, HandleResolver procedure, IntPtr module, uint threadId);

			[DllImport("user32.dll", EntryPoint = "UnhookWindowsHookEx", SetLastError = true)]
			public static extern bool UnhookWindowsHookEx(IntPtr hook);
		}
	}
}
