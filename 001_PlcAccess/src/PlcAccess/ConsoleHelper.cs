/*
 * Wraps System.Console calls that can fail when no usable console exists, returning fallback
 * values or false instead of letting the exception escape. ConfigureConsoleEncoding switches
 * output to UTF-8, picks the input encoding by platform and redirection, and replaces Console.In
 * where needed, so it belongs before any console reads. Sanitize scans a string once and only
 * allocates a StringBuilder at the first character that must change. RetrieveStringBuilder and two
 * small structs passed by reference carry that lazily created builder and the scan position
 * between the loop and the helper.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace PlcAccess
{
    /// <summary>
    /// Contains additional methods for <see cref="System.Console"/> class.
    /// </summary>
    internal static class ConsoleHelper
    {
        /// <summary>
        /// Gets the exact width of the console window in Unicode characters.
        /// </summary>
        /// <returns>The console width or 80 if it cannot be determined.</returns>
        public static int GetWindowWidth()
        {
            // Console.WindowWidth throws when there is no console window, for example with
            // redirected output. Any exception the FailFastOnOutOfMemory filter accepts yields the
            // 80-column fallback.
            try
            {
                return Console.WindowWidth;
            }
            catch (Exception exception) when (ExceptionExtensions.FailFastOnOutOfMemory(exception))
            {
                return 80;
            }
        }

        /// <summary>
        /// Gets the exact height of the console window in Unicode characters.
        /// </summary>
        /// <returns>The console height or 25 if it cannot be determined.</returns>
        public static int GetWindowHeight()
        {
            // Same pattern as GetWindowWidth, with 25 rows as the fallback.
            try
            {
                return Console.WindowHeight;
            }
            catch (Exception exception) when (ExceptionExtensions.FailFastOnOutOfMemory(exception))
            {
                return 25;
            }
        }

        /// <summary>
        /// Initializes console Windows API and streams.
        /// </summary>
        public static void ConfigureConsoleEncoding()
        {
            // Enable VT 100 escape sequences in modern Windows Console
            if (HashCollector.IsWindows())
            {
                // Each call sits in its own try, so a Win32Exception from the first still lets the
                // second run; failures of either are ignored.
                try
                {
                    AnsiConsole.EnableVirtualTerminal(false);
                }
                catch (Win32Exception)
                {
                }

                try
                {
                    AnsiConsole.EnableVirtualTerminal(true);
                }
                catch (Win32Exception)
                {
                }
            }

            // Only IOException is caught here; other exceptions from the encoding setters
            // propagate.
            try
            {
                // Use Unicode UTF-8 encoding for output console...
                Console.OutputEncoding = Encoding.UTF8;

                // ...and input console

                if (!HashCollector.IsWindows() || Console.IsInputRedirected)
                {
                    // Non-Windows consoles and redirected input such as files or pipes are read as
                    // UTF-8.
                    Console.InputEncoding = Encoding.UTF8;
                }
                else
                {
                    // Setting InputEncoding discards the current Console.In reader, so the
                    // replacement reader must be installed after this assignment or it would be
                    // lost.
                    Console.InputEncoding = Encoding.Unicode;
                    // The reader decodes UTF-16 with 65536-byte buffers and ignores byte order
                    // marks; its last argument keeps standard input open if the reader is
                    // disposed.
                    Console.SetIn(new StreamReader(Console.OpenStandardInput(65536), Console.InputEncoding, false, 65536, true));
                }
            }
            catch (IOException)
            {
                // This is not critical error so catch it here and continue
            }
        }

        /// <summary>
        /// Sanitizes the console output by replacing control, white space, dash, quote or
        /// ellipsis characters.
        /// </summary>
        /// <param name="value">The value to sanitize.</param>
        /// <param name="control">
        /// If true the control characters other than carriage return, line feed and tab, as well
        /// as DEL and the C1 control characters, are replaced with the replacement character.
        /// </param>
        /// <param name="whiteSpace">
        /// If true carriage return, line feed and tab characters are replaced with space
        /// characters.
        /// </param>
        /// <param name="emDash">
        /// If true en dash, single quotes and ellipsis characters are replaced with hyphen-minus,
        /// single quote or three dots characters and the registered sign is removed.
        /// </param>
        /// <returns>
        /// Sanitized version of <paramref name="value"/> or <c>null</c> if <paramref name="value"/>
        /// is <c>null</c>.
        /// </returns>
        public static string Sanitize(
            string value,
            bool control,
            bool whiteSpace,
            bool emDash)
        {
            // A local struct passed by ref to RetrieveStringBuilder, so a builder created there is
            // visible here.
            SanitizeBuffer valueInfo = default;
            valueInfo.Text = value;
            // Null input returns null; an empty string skips the loop and comes back as the same
            // instance.
            if (valueInfo.Text == null)
            {
                return null;
            }

            valueInfo.Builder = null;
            SanitizeIndex index = default;
            // The index is also passed by ref, so the helper knows how many unchanged characters
            // precede the first replacement.
            for (index.Index = 0; index.Index < valueInfo.Text.Length; ++index.Index)
            {
                char c = valueInfo.Text[index.Index];

                // This runs before the other checks and covers C0 codes except CR, LF and tab,
                // plus DEL (0x7F) and C1 codes 0x80–0x9F, each becoming U+FFFD. CR, LF and tab are
                // left for the whiteSpace test and stay as they are when whiteSpace is false.
                if (control && ((c < ' ' && c != '\r' && c != '\n' && c != '\t') || c == '\x7F' || (c >= '\x80' && c < '\xA0')))
                {
                    // Passing true forces the builder into existence; on the first change it is
                    // seeded with the characters before the current index.
                    ConsoleHelper.RetrieveStringBuilder(true, ref valueInfo, ref index).Append('\uFFFD');
                    continue;
                }

                if (whiteSpace)
                {
                    if (c == '\r' || c == '\n' || c == '\t')
                    {
                        ConsoleHelper.RetrieveStringBuilder(true, ref valueInfo, ref index).Append(' ');
                        continue;
                    }
                }

                if (emDash)
                {
                    switch (c)
                    {
                        case '–':
                            ConsoleHelper.RetrieveStringBuilder(true, ref valueInfo, ref index).Append('-');
                            continue;

                        case '…':
                            ConsoleHelper.RetrieveStringBuilder(true, ref valueInfo, ref index).Append("...");
                            continue;

                        case '‘':
                        case '’':
                            ConsoleHelper.RetrieveStringBuilder(true, ref valueInfo, ref index).Append('\'');
                            continue;

                        // Fetching the builder without appending drops the sign while still
                        // copying the prefix, so "A®B" becomes "AB".
                        case '®':
                            ConsoleHelper.RetrieveStringBuilder(true, ref valueInfo, ref index);
                            continue;
                    }
                }

                // With false, no builder is created, so before any replacement this returns null
                // and the character is skipped. For example, with emDash "a–b" skips 'a', creates
                // a builder holding "a" at index 1, appends '-', then appends 'b', giving "a-b".
                ConsoleHelper.RetrieveStringBuilder(false, ref valueInfo, ref index)?.Append(c);
            }

            // The original reference comes back when nothing was replaced.
            return valueInfo.Builder?.ToString() ?? valueInfo.Text;
        }

        /// <summary>
        /// Sets the title of a console application.
        /// </summary>
        /// <param name="title">The title to be used by a console application.</param>
        /// <returns>This method returns <c>true</c> on success otherwise it returns <c>false</c>.</returns>
        public static bool TrySetTitle(string title)
        {
            // False is returned only for exceptions the FailFastOnOutOfMemory filter accepts;
            // others propagate.
            try
            {
                Console.Title = title;
            }
            catch (Exception exception) when (ExceptionExtensions.FailFastOnOutOfMemory(exception))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// With lazy true it creates the builder if it is missing; with false it only returns the
        /// existing builder or null. The capacity is the input length, and the builder can grow
        /// past it when "..." replaces an ellipsis.
        /// </summary>
        private static StringBuilder RetrieveStringBuilder(bool lazy, ref SanitizeBuffer valueInfo, ref SanitizeIndex index)
        {
            if (valueInfo.Builder == null && lazy)
            {
                valueInfo.Builder = new StringBuilder(valueInfo.Text, 0, index.Index, valueInfo.Text.Length);
            }

            return valueInfo.Builder;
        }

        [StructLayout(LayoutKind.Auto)]
        private struct SanitizeBuffer
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public StringBuilder Builder;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string Text;
        }

        [StructLayout(LayoutKind.Auto)]
        private struct SanitizeIndex
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Index;
        }
    }
}
