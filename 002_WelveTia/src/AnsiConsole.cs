/*
 * Builds ANSI escape strings for console colours, styles and cursor control, and turns on
 * escape-sequence processing on a Windows console handle. An instance holds one flag that is set
 * at construction. When that flag is false, every instance method returns an empty string, so
 * callers can concatenate the results whether or not styling is wanted. The static
 * EnableVirtualTerminal works apart from any instance and should run before the strings are
 * written, or the Windows console will not interpret them. All native calls go through a private
 * nested class.
 */
using System;

/// <summary>
/// Utilitário para estilização de texto no console com códigos ANSI.
/// Facilita a criação de interfaces de usuário bonitas no terminal.
/// </summary>
internal sealed class AnsiConsole
{
    // Indica se os códigos ANSI devem ser gerados
    private readonly bool _useColors;

    /// <summary>
    /// Inicializa uma nova instância de AnsiConsole.
    /// </summary>
    /// <param name="useColors">Se verdadeiro, usa códigos ANSI para cores.</param>
    public AnsiConsole(bool useColors = true)
    {
        // The flag is fixed for the instance's lifetime, and every string builder checks it before
        // producing output.
        _useColors = useColors;
    }

    #region Métodos Estáticos Públicos

    /// <summary>
    /// Habilita processamento de códigos ANSI no console.
    /// Necessário para Windows.
    /// </summary>
    /// <param name="standardError">Se verdadeiro, usa a saída de erro; caso contrário, a saída padrão.</param>
    public static void EnableVirtualTerminal(bool standardError)
    {
        // Each failure below throws Win32Exception, whose parameterless constructor reads the last
        // Win32 error that SetLastError = true on the imports keeps.
        IntPtr handle = NativeMethods.GetStdHandle(standardError ? NativeMethods.STD_ERROR_HANDLE : NativeMethods.STD_OUTPUT_HANDLE);
        if (handle == NativeMethods.INVALID_HANDLE_VALUE)
            throw new System.ComponentModel.Win32Exception();

        // The current mode is read first so that only the virtual-terminal bit is added, because
        // writing that flag alone would clear the other mode bits already set.
        if (!NativeMethods.GetConsoleMode(handle, out uint mode))
            throw new System.ComponentModel.Win32Exception();

        mode |= NativeMethods.ENABLE_VIRTUAL_TERMINAL_PROCESSING;
        if (!NativeMethods.SetConsoleMode(handle, mode))
            throw new System.ComponentModel.Win32Exception();
    }

    #endregion Métodos Estáticos Públicos

    #region Métodos Públicos

    /// <summary>
    /// Define cores do text.
    /// </summary>
    /// <param name="textStyle">Template com as cores do texto.</param>
    /// <returns>Retorna Str de cores do texto.</returns>
    public string JoinSgr(SgrCode[] textStyle)
    {
        // Null, empty or disabled input gives no output at all rather than a bare ESC[m, which
        // would reset every text attribute.
        if (!_useColors || textStyle == null || textStyle.Length == 0)
            return string.Empty;

        var sb = new System.Text.StringBuilder("\x1b[");
        // Codes are joined with semicolons into one SGR sequence, so codes with numeric values 1
        // and 31 give ESC[1;31m; the invariant culture keeps the digits free of locale formatting.
        for (int i = 0; i < textStyle.Length; i++)
        {
            if (i > 0)
                sb.Append(';');
            sb.Append(((int)textStyle[i]).ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        sb.Append('m');

        return sb.ToString();
    }

    /// <summary>
    /// Define cor RGB da fonte de texto.
    /// </summary>
    /// <param name="red">Intensidade da cor vermelha.</param>
    /// <param name="green">Intensidade da cor verde.</param>
    /// <param name="blue">Intensidade da cor azul.</param>
    /// <param name="background">Se True coloração é de fundo.</param>
    /// <returns>Retorna Str de cores do texto.</returns>
    public string RgbColor(
        byte red,
        byte green,
        byte blue,
        bool background)
    {
        if (!_useColors) return string.Empty;

        // Parameter 48 targets the background and 38 the foreground, and the 2 that follows
        // selects 24-bit colour; for example (255, 128, 0, false) gives ESC[38;2;255;128;0m, and
        // byte parameters keep each component within 0 to 255.
        return "\x1b[" + (background ? "48" : "38") + ";2;"
            + red.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";"
            + green.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";"
            + blue.ToString(System.Globalization.CultureInfo.InvariantCulture) + "m";
    }

    /// <summary>
    /// Retorna a sequência de apagamento do console.
    /// </summary>
    /// <param name="full">Seleciona a variante da sequência.</param>
    /// <returns>Retorna Str de apagamento.</returns>
    public string EraseSequence(bool full)
    {
        if (!_useColors) return string.Empty;

        return !full ? "" : "";
    }

    /// <summary>
    /// Habilita ou desabilita o cursor no console.
    /// </summary>
    /// <param name="enable">Se True habilita o cursor.</param>
    /// <returns>Retorna Str de habilitação do cursor.</returns>
    public string CursorVisibility(bool enable)
    {
        if (!_useColors) return string.Empty;

        // DEC private mode 25 controls the cursor: the h suffix shows it and the l suffix hides
        // it.
        return enable ? "\x1b" + "[?25h" : "\x1b" + "[?25l";
    }

    /// <summary>
    /// Define a posição do cursor.
    /// </summary>
    /// <param name="width">posição em coluna.</param>
    /// <param name="height">posição em linha.</param>
    /// <returns>Retorna Str de posição do cursor.</returns>
    public string CursorPosition(int width, int height)
    {
        if (!_useColors) return string.Empty;

        // The arguments are zero-based, while the CUP sequence is one-based and takes the row
        // before the column, so width 0 and height 0 give ESC[1;1H, the top-left cell.
        return "\x1b[" + (height + 1).ToString(System.Globalization.CultureInfo.InvariantCulture) + ";" + (width + 1).ToString(System.Globalization.CultureInfo.InvariantCulture) + "H";
    }

    #endregion Métodos Públicos

    #region Classes Aninhadas

    /// <summary>
    /// P/Invoke para funções nativas do Windows.
    /// </summary>
    private static class NativeMethods
    {
        /// <summary>
        /// These are the standard device identifiers that GetStdHandle accepts for output and
        /// error.
        /// </summary>
        public const int STD_OUTPUT_HANDLE = -11;
        public const int STD_ERROR_HANDLE = -12;
        public const uint ENABLE_VIRTUAL_TERMINAL_PROCESSING = 0x0004;
        /// <summary>
        /// GetStdHandle returns this value when it fails.
        /// </summary>
        public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr GetStdHandle(int nStdHandle);

        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetConsoleMode(IntPtr hConsoleHandle, out uint lpMode);

        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetConsoleMode(IntPtr hConsoleHandle, uint dwMode);
    }

    #endregion Classes Aninhadas
}
