using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
 using System.Security.Principal;
 /// <summary>
 /// Emits ANSI escape sequences as strings; when constructed with enabled set to false every method
 /// returns an empty string, so callers can append output unconditionally.
 /// </summary>
 internal sealed class AnsiConsole { private readonly bool enabled; public AnsiConsole(bool enabled = true) { this.enabled = enabled; }
    /// <summary>
    /// Windows only: -11 selects standard output and -12 standard error, and OR-ing 4 into the mode
    /// turns on virtual terminal processing while keeping the other mode flags. Each failing call
    /// throws with the last Win32 error.
    /// </summary>
    public static void EnableVirtualTerminal(bool useErrorStream) { IntPtr handle = AnsiConsole.ConsoleNative.GetStdHandle(useErrorStream ? -12 : -11); if (handle == new IntPtr(-1)) { throw new global::System.ComponentModel.Win32Exception(); } uint mode; if (!AnsiConsole.ConsoleNative.GetConsoleMode(handle, out mode)) { throw new global::System.ComponentModel.Win32Exception(); } mode |= 4U; if (!AnsiConsole.ConsoleNative.SetConsoleMode(handle, mode)) { throw new global::System.ComponentModel.Win32Exception(); } }
    /// <summary>
    /// Joins the numeric codes with semicolons into one sequence, for example codes 1 and 31 give
    /// the prefix, "1;31" and "m". Null or empty input yields an empty string rather than a bare
    /// terminator.
    /// </summary>
    public string Sgr(SgrCode[] codes) { if (!this.enabled || codes == null || codes.Length == 0) { return string.Empty; } global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder(StringResolver.GetString(1596900846)); for (int index = 0; index < codes.Length; index++) { if (index > 0) { builder.Append(';'); } builder.Append(((int)codes[index]).ToString(global::System.Globalization.CultureInfo.InvariantCulture)); } builder.Append('m'); return builder.ToString(); }
    /// <summary>
    /// Components are written with the invariant culture so the digits never pick up locale
    /// formatting.
    /// </summary>
    public string RgbColor(byte red, byte green, byte blue, bool background) { if (!this.enabled) return string.Empty; return StringResolver.GetString(1596900846) + (background ? StringResolver.GetString(1596900860) : StringResolver.GetString(1596900837)) + StringResolver.GetString(1596900619) + red.ToString(global::System.Globalization.CultureInfo.InvariantCulture) + StringResolver.GetString(1596900609) + green.ToString(global::System.Globalization.CultureInfo.InvariantCulture) + StringResolver.GetString(1596900609) + blue.ToString(global::System.Globalization.CultureInfo.InvariantCulture) + StringResolver.GetString(1596900633); }
    public string CursorVisible(bool visible) { if (!this.enabled) { return string.Empty; } if (!visible) { return StringResolver.GetString(1596900625); } return StringResolver.GetString(1596900652); }
    public string AutoWrap(bool wrap) { if (!this.enabled) { return string.Empty; } return StringResolver.GetString(1596900671) + (wrap ? StringResolver.GetString(1596900673) : StringResolver.GetString(1596900681)); }
    /// <summary>
    /// Arguments are zero-based but the terminal counts from one, and the row is written before the
    /// column; column 0, row 0 becomes "1" then "1".
    /// </summary>
    public string CursorPosition(int column, int row) { if (!this.enabled) { return string.Empty; } return StringResolver.GetString(1596900846) + (row + 1).ToString(global::System.Globalization.CultureInfo.InvariantCulture) + StringResolver.GetString(1596900609) + (column + 1).ToString(global::System.Globalization.CultureInfo.InvariantCulture) + StringResolver.GetString(1596900697); }
    private sealed class ConsoleNative { [global::System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)] public static extern IntPtr GetStdHandle(int handleId); [global::System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)] public static extern bool GetConsoleMode(IntPtr handle, out uint mode); [global::System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)] public static extern bool SetConsoleMode(IntPtr handle, uint mode); }
 }
