/*
 * Console helpers that tolerate a missing or unusable console. Size and title queries fall back to
 * defaults or false instead of throwing, and encoding setup swallows platform errors. Sanitize
 * rewrites text for display. On Windows, ConfigureConsoleEncoding replaces Console.In, so a reader
 * obtained before the call keeps the old one.
 */
using System;
using System.Text;

internal static class ConsoleHelper
{
    public static int ConsoleWidth()
    {
        try
        {
            return global::System.Console.WindowWidth;
        }
        catch (Exception ex) when (global::ExceptionFilters.FailFastIfOutOfMemory(ex))
        {
            // 80 columns is returned when the width cannot be read.
            return 80;
        }
    }

    public static int ConsoleHeight()
    {
        try
        {
            return global::System.Console.WindowHeight;
        }
        catch (Exception ex) when (global::ExceptionFilters.FailFastIfOutOfMemory(ex))
        {
            // 25 rows is returned when the height cannot be read.
            return 25;
        }
    }

    public static void ConfigureConsoleEncoding()
    {
        if (global::WmiQuery.IsWindows())
        {
            // Both calls are tried independently. A Win32Exception from either is ignored, so a
            // rejected mode does not stop the encoding setup below.
            try
            {
                global::AnsiConsole.EnableVirtualTerminal(false);
            }
            catch (global::System.ComponentModel.Win32Exception)
            {
            }
            try
            {
                global::AnsiConsole.EnableVirtualTerminal(true);
            }
            catch (global::System.ComponentModel.Win32Exception)
            {
            }
        }
        try
        {
            global::System.Console.OutputEncoding = global::System.Text.Encoding.UTF8;
            // Output is always UTF-8. Input uses UTF-8 off Windows or when redirected, and UTF-16
            // only for an interactive Windows console.
            if (!global::WmiQuery.IsWindows() || global::System.Console.IsInputRedirected)
            {
                global::System.Console.InputEncoding = global::System.Text.Encoding.UTF8;
                return;
            }
            global::System.Console.InputEncoding = global::System.Text.Encoding.Unicode;
            // Wraps standard input in a reader with a 64 KB buffer that uses the new encoding.
            // Byte-order-mark detection is off, and the stream stays open when the reader is
            // disposed.
            global::System.Console.SetIn(new global::System.IO.StreamReader(global::System.Console.OpenStandardInput(65536), global::System.Console.InputEncoding, detectEncodingFromByteOrderMarks: false, 65536, leaveOpen: true));
        }
        catch (global::System.IO.IOException)
        {
        }
    }

    /// <summary>
    /// Returns null for null, and returns the input instance itself when no character needs
    /// changing. A builder is created lazily at the first change and is seeded with the characters
    /// before it. Example: "a\tb" with replaceLineBreaks gives "a b": at index 1 the builder starts
    /// as "a", a space is added, then "b" follows.
    /// </summary>
    public static string Sanitize(string text, bool replaceControlChars, bool replaceLineBreaks, bool normalizePunctuation)
    {
        if (text == null)
        {
            return null;
        }
        StringBuilder builder = null;
        int index = 0;
        while (index < text.Length)
        {
            char c = text[index];
            // The checks run in priority order. C0 controls other than CR, LF and tab, plus DEL
            // and C1 controls, become U+FFFD. CR, LF and tab fall through to the line-break
            // branch.
            if (replaceControlChars && ((c < ' ' && c != '\r' && c != '\n' && c != '\t') || c == '\u007f' || (c >= '\u0080' && c < '\u00a0')))
            {
                GetBuilder(true).Append('�');
            }
            else if (replaceLineBreaks && (c == '\r' || c == '\n' || c == '\t'))
            {
                GetBuilder(true).Append(' ');
            }
            else if (normalizePunctuation)
            {
                switch (c)
                {
                    case '–':
                        GetBuilder(true).Append('-');
                        break;
                    case '…':
                        GetBuilder(true).Append(StringTable.GetString(1156735646));
                        break;
                    case '‘':
                    case '’':
                        GetBuilder(true).Append('\'');
                        break;
                    case '®':
                        // Creating the builder without appending anything drops the registered
                        // sign from the output.
                        GetBuilder(true);
                        break;
                    default:
                        // Before the first change there is no builder, so nothing is appended. The
                        // character is already in the prefix that a later builder copies.
                        GetBuilder(false)?.Append(c);
                        break;
                }
            }
            else
            {
                GetBuilder(false)?.Append(c);
            }
            index++;
        }
        return builder?.ToString() ?? text;

        StringBuilder GetBuilder(bool create)
        {
            if (builder == null && create)
            {
                // Copies text[0..index) and reserves capacity for the full input length.
                builder = new StringBuilder(text, 0, index, text.Length);
            }
            return builder;
        }
    }

    public static bool SetTitle(string title)
    {
        try
        {
            global::System.Console.Title = title;
        }
        catch (Exception ex) when (global::ExceptionFilters.FailFastIfOutOfMemory(ex))
        {
            // Reports failure as false instead of throwing.
            return false;
        }
        return true;
    }
}
