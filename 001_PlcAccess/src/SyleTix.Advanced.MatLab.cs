using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using WelveTia.Advanced;

/// <summary>
///   Provides conversion methods for the <see cref="PlcRawType"/> enumeration.
/// </summary>
internal static class RawTypeConverter
{
    #region Methods (6)

    /// <summary>
    ///   Returns the type code character for the specified <paramref name="value"/>.
    /// </summary>
    /// <param name="value">The <see cref="PlcRawType"/> to interpret.</param>
    /// <returns>The corresponding type code.</returns>
    /// <exception cref="ArgumentException">Invalid value.</exception>
    [DebuggerStepThrough]
    public static char ToTypeCode(PlcRawType value)
    {
        switch (value) {
            case PlcRawType.Bit:
                // Only the first character of each resource string is used as the type code.
                return Resources.Pct_BitChar[0];
            case PlcRawType.Byte:
                return Resources.Pct_ByteChar[0];
            case PlcRawType.Word:
                return Resources.Pct_WordChar[0];
            case PlcRawType.DWord:
                return Resources.Pct_DWordChar[0];
            default:
                throw new ArgumentException();
        }
    }

    /// <summary>
    ///   Returns the appropriate <see cref="PlcRawType"/> for the specified type code.
    /// </summary>
    /// <param name="value">The type code to interpret.</param>
    /// <returns>A <see cref="PlcRawType"/> value.</returns>
    /// <exception cref="ArgumentException">Invalid value.</exception>
    [DebuggerStepThrough]
    public static PlcRawType FromTypeCode(char value)
    {
        // The input is upper-cased before it is compared, so a lowercase code matches whenever its
        // upper-case form equals the resource character.
        var vl = char.ToUpperInvariant(value);
        if (vl == Resources.Pct_BitChar[0])
            return PlcRawType.Bit;
        if (vl == Resources.Pct_ByteChar[0])
            return PlcRawType.Byte;
        if (vl == Resources.Pct_WordChar[0])
            return PlcRawType.Word;
        if (vl == Resources.Pct_DWordChar[0])
            return PlcRawType.DWord;
        throw new ArgumentException();
    }

    /// <summary>
    ///   Returns the appropriate <see cref="PlcRawType"/> for the specified <paramref name="value"/>.
    /// </summary>
    /// <param name="value">The internal data type to convert.</param>
    /// <returns>The corresponding <see cref="PlcRawType"/>.</returns>
    /// <exception cref="ArgumentException">Invalid format.</exception>
    [DebuggerStepThrough]
    public static PlcRawType ParseRawType(string value)
    {
        ArgumentGuard.NotNullOrEmpty(value, "value");
        // Only the first character is interpreted. For example, "W12" parses as Word. A null or
        // empty string is rejected by the guard.
        return FromTypeCode(value[0]);
    }

    /// <summary>
    ///   Returns the size of the data type in bytes.
    /// </summary>
    /// <param name="value">The data type to interpret.</param>
    /// <returns>
    ///   The corresponding data type size in bytes.
    /// </returns>
    [DebuggerStepThrough]
    public static int GetByteCount(PlcRawType value)
    {
        return GetSize(value, true);
    }

    /// <summary>
    ///   Returns the size of the data type in bytes or bits.
    /// </summary>
    /// <param name="value">The data type to interpret.</param>
    /// <param name="asSize">Specifies whether the value should be interpreted as a size in bytes.</param>
    /// <returns>
    ///   The corresponding data type size.
    /// </returns>
    /// <exception cref="ArgumentException">Unsupported conversion size.</exception>
    [DebuggerStepThrough]
    public static int GetSize(PlcRawType value, bool asSize)
    {
        // A bit returns 1 in both modes, so its byte count is reported as 1.
        if (value == PlcRawType.Bit)
            return 1;
        if (value == PlcRawType.Byte)
            return asSize ? 1 : 8;
        if (value == PlcRawType.Word)
            return asSize ? 2 : 16;
        if (value == PlcRawType.DWord)
            return asSize ? 4 : 32;
        throw new ArgumentException();
    }

    /// <summary>
    ///   Computes the symbol for a raw type.
    /// </summary>
    /// <param name="value">The data type to interpret.</param>
    /// <returns>
    ///   The literal symbol for the specified raw type.
    /// </returns>
    [DebuggerStepThrough]
    public static string GetTypeName(PlcRawType value)
    {
        // The result is always a one-character string.
        return ToTypeCode(value).ToString();
    }

    #endregion Methods
}

internal sealed partial class BuildInfo
{
    #region Fields (5)

    private Func<DateTime> _getBuildTime;
    private Func<string> _getBuildSource;
    private Func<int> _getBuildRevision;
    private readonly Assembly _assembly;
    private readonly FileInfo _file;

    #endregion Fields

    #region Methods (7)

    public Assembly GetAssembly()
    {
        return _assembly;
    }

    public DateTime? GetDate()
    {
        // Each getter returns null when its delegate is not set.
        return _getBuildTime?.Invoke();
    }

    public string GetText()
    {
        return _getBuildSource?.Invoke();
    }

    public int? GetNumber()
    {
        return _getBuildRevision?.Invoke();
    }

    public FileInfo GetFile()
    {
        return _file;
    }

    public bool HasSuffix()
    {
        return !string.IsNullOrEmpty(GetSuffix());
    }

    /// <summary>
    /// Returns the text after the first '/' of the informational version. For example, "1.2/dev"
    /// gives "dev".
    /// </summary>
    public string GetSuffix()
    {
        var branch = GetInformationalVersion();
        var index = branch?.IndexOf("/", StringComparison.Ordinal) ?? -1;
        if (index != -1)
            return branch.Substring(index + 1);
        // Returns null when there is no slash or no version. A trailing slash gives an empty
        // string, which HasSuffix treats as no suffix.
        return null;
    }

    #endregion Methods
}
