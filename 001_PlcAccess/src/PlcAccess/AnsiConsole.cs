/*
 * Builds console control sequences as strings and can switch the Windows console into a mode that
 * interprets them. Every builder returns an empty string when the instance was created disabled,
 * so callers can concatenate results without checking. Numbers are formatted with the invariant
 * culture so output does not vary with the locale.
 */
namespace PlcAccess {
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Runtime.InteropServices;
	using System.Text;

	internal sealed class AnsiConsole {

		readonly bool enabled;

		public AnsiConsole(bool enabled = true) {
			this.enabled = enabled;
		}

		public static void EnableVirtualTerminal(bool useErrorStream) {
			// useErrorStream chooses which of the two standard handles to change; a result of -1
			// counts as failure.
			nint handle = NativeConsole.GetStdHandle(useErrorStream ? (-12) : (-11));
			if (handle == -1) {
				// Win32Exception without arguments takes the last Win32 error, which is recorded
				// because the imports declare SetLastError.
				throw new Win32Exception();
			}
			uint mode;
			if (!NativeConsole.GetConsoleMode(handle, out mode)) {
				throw new Win32Exception();
			}
			// The current mode is read first, so OR-ing in the value 4 keeps every flag already
			// set.
			mode |= 4u;
			if (!NativeConsole.SetConsoleMode(handle, mode)) {
				throw new Win32Exception();
			}
		}

		public string Format(AnsiCode[] codes) {
			if (!enabled || codes == null || codes.Length == 0) {
				return string.Empty;
			}
			StringBuilder stringBuilder = new StringBuilder(StringResources.GetString(-1445202714));
			for (int i = 0; i < codes.Length; i++) {
				if (i > 0) {
					stringBuilder.Append(';');
				}
				// Codes are written as their integer values, joined by semicolons and closed by
				// 'm'. For example, codes 1 and 31 give the prefix followed by 1;31m.
				stringBuilder.Append(((int)codes[i]).ToString(CultureInfo.InvariantCulture));
			}
			stringBuilder.Append('m');
			return stringBuilder.ToString();
		}

		public string RgbSequence(byte red, byte green, byte blue, bool background) {
			if (!enabled) {
				return string.Empty;
			}
			return StringResources.GetString(-1445202714) + (background ? StringResources.GetString(-1445202704) : StringResources.GetString(-1445202711)) + StringResources.GetString(-1445202693) + red.ToString(CultureInfo.InvariantCulture) + StringResources.GetString(-1445202675) + green.ToString(CultureInfo.InvariantCulture) + StringResources.GetString(-1445202675) + blue.ToString(CultureInfo.InvariantCulture) + StringResources.GetString(-1445202667);
		}

		public string CursorVisibility(bool visible) {
			if (!enabled) {
				return string.Empty;
			}
			if (!visible) {
				return StringResources.GetString(-1445202659);
			}
			return StringResources.GetString(-1445202656);
		}

		public string SetDecMode(bool on) {
			if (!enabled) {
				return string.Empty;
			}
			return StringResources.GetString(-1445202633) + (on ? StringResources.GetString(-1445202611) : StringResources.GetString(-1445202619));
		}

		public string CursorPosition(int column, int row) {
			if (!enabled) {
				return string.Empty;
			}
			// Positions come in zero-based and are written one-based with the row first: column 0,
			// row 2 become 3 and then 1.
			return StringResources.GetString(-1445202714) + (row + 1).ToString(CultureInfo.InvariantCulture) + StringResources.GetString(-1445202675) + (column + 1).ToString(CultureInfo.InvariantCulture) + StringResources.GetString(-1445202603);
		}

		sealed class NativeConsole {

			[DllImport("kernel32.dll", EntryPoint = "GetStdHandle", SetLastError = true)]
			public static extern nint GetStdHandle(int handleId);

			[DllImport("kernel32.dll", EntryPoint = "GetConsoleMode", SetLastError = true)]
			public static extern bool GetConsoleMode(nint handle, out uint mode);

			[DllImport("kernel32.dll", EntryPoint = "SetConsoleMode", SetLastError = true)]
			public static extern bool SetConsoleMode(nint handle, uint mode);
		}
	}
}
