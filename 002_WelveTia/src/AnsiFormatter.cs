/*
 * Builds terminal control sequences as strings. Each Format method joins a prefix, separators
 * taken from ResourceStrings2 and numbers written with the invariant culture, and returns an empty
 * string when the formatter was created with visible set to false. EnableVirtualTerminal is a
 * separate static step: it uses kernel32 to turn on virtual terminal processing for the standard
 * output or error console, so that such sequences are interpreted there.
 */
using System;
using System.Globalization;
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;

#region Using Directives
#endregion

#region Code

internal sealed class AnsiFormatter
{
	#region Fields

	/// <summary>
	/// When false, every Format method returns an empty string, so callers can concatenate the
	/// results without checking.
	/// </summary>
	private readonly bool enabled;

	#endregion

	#region Construction

	public AnsiFormatter(bool visible = true)
	{
		enabled = visible;
	}

	#endregion

	#region Static

	// Enables lightweight color formatting within the console window.
	public static void EnableVirtualTerminal(Boolean emitOnly)
	{
		// Retrieve the handle to the console window.
		IntPtr hConsole = NativeConsole.GetStdHandle(emitOnly ? -12 /*STD_ERROR_HANDLE*/ : -11/*STD_OUTPUT_HANDLE*/);
		// GetStdHandle reports failure with INVALID_HANDLE_VALUE, which is -1.
		if (hConsole == new IntPtr(-1))
		{
			// The parameterless Win32Exception reads the last Win32 error, which SetLastError =
			// true on the imports preserves.
			throw new Win32Exception();
		}

		// Retrieve the current console mode.
		UInt32 state;
		if (!NativeConsole.GetConsoleMode(hConsole, out state))
		{
			throw new Win32Exception();
		}

		// Add the VirtualTerminal flag to the state.
		state |= 0x0004u/*ENABLE_VIRTUAL_TERMINAL_PROCESSING*/;
		// The flag is ORed into the mode just read, so the console's other mode bits stay as they
		// were.
		if (!NativeConsole.SetConsoleMode(hConsole, state))
		{
			throw new Win32Exception();
		}
	}

	#endregion

	/// <summary>
	/// Emits the prefix, then the integer value of each code separated by ';', then 'm'; codes
	/// whose values are 1 and 31 give the prefix followed by 1;31m. A null or empty array yields an
	/// empty string, not a bare prefix.
	/// </summary>
	public String FormatList(AnsiCode[]? foreground)
	{
		if (!enabled || foreground == null || foreground.Length == 0)
		{
			return string.Empty;
		}
		StringBuilder builder = new StringBuilder(ResourceStrings2.GetString(-1955393000));
		for (int index = 0; index < foreground.Length; index++)
		{
			if (index > 0)
			{
				builder.Append(';');
			}
			builder.Append(((Int32)foreground[index]).ToString(CultureInfo.InvariantCulture));
		}
		builder.Append('m');
		return builder.ToString();
	}
	public String FormatColor(Byte red, Byte green, Byte blue, Boolean foreground)
	{
		if (!enabled)
		{
			return string.Empty;
		}
		return ResourceStrings2.GetString(-1955393000) + (foreground ? ResourceStrings2.GetString(-1955393014) : ResourceStrings2.GetString(-1955393005)) + ResourceStrings2.GetString(-1955392899) + red.ToString(CultureInfo.InvariantCulture) + ResourceStrings2.GetString(-1955392905) + green.ToString(CultureInfo.InvariantCulture) + ResourceStrings2.GetString(-1955392905) + blue.ToString(CultureInfo.InvariantCulture) + ResourceStrings2.GetString(-1955392913);
	}
	public String FormatFlag(Boolean decorate)
	{
		if (!enabled)
		{
			return string.Empty;
		}
		if (!decorate)
		{
			return ResourceStrings2.GetString(-1955392921);
		}
		return ResourceStrings2.GetString(-1955392934);
	}
	public String FormatToggle(Boolean bright)
	{
		if (!enabled)
		{
			return string.Empty;
		}
		return ResourceStrings2.GetString(-1955392951) + (bright ? ResourceStrings2.GetString(-1955392585) : ResourceStrings2.GetString(-1955392577));
	}
	public String FormatCursorPosition(Int32 column, Int32 line)
	{
		if (!enabled)
		{
			return string.Empty;
		}
		return ResourceStrings2.GetString(-1955393000) + (line + 1).ToString(CultureInfo.InvariantCulture) + ResourceStrings2.GetString(-1955392905) + (column + 1).ToString(CultureInfo.InvariantCulture) + ResourceStrings2.GetString(-1955392593);
	}

	private sealed class NativeConsole
	{
		#region Kernel32 Methods

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern IntPtr GetStdHandle(Int32 nStdHandle);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern Boolean GetConsoleMode(IntPtr hConsoleHandle, out UInt32 lpMode);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern Boolean SetConsoleMode(IntPtr hConsoleHandle, UInt32 dwMode);

		#endregion
	}
}

#endregion
