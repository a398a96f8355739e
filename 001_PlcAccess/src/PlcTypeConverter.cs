using System;
using WelveTia.Advanced;

/// <summary>
/// Static convinient factory for <see cref="PlcRawType"/> and raw type single character representation.
/// </summary>
/// <remarks>
/// This class is NOT a type converter.
/// </remarks>
internal static class PlcTypeConverter
{
    /// <summary>
    /// Obtains the single character code of a raw type.
    /// </summary>
    /// <param name="type">Raw type.</param>
    /// <returns>The character code.</returns>
    public static Char ToCharCode(PlcRawType type)
    {
        // This overload returns a character. The two-argument overload with the same name returns
        // an integer instead.
        return RawTypeConverter.ToTypeCode(type);
    }
    /// <summary>
    /// Obtains the data piece size from raw type.
    /// </summary>
    /// <param name="type">Raw type.</param>
    /// <returns>The size identifier.</returns>
    public static Int32 GetSize(PlcRawType type)
    {
        // GetSize is the two-argument ToCharCode with isSize fixed to true.
        return ToCharCode(type, true);
    }

    /// <summary>
    /// Obtains the data piece size indicator from raw type.
    /// </summary>
    /// <param name="type">Raw type.</param>
    /// <param name="isSize">Determines whether the value identifies the size or the order.</param>
    /// <returns>The size or order identifier.</returns>
    public static Int32 ToCharCode(PlcRawType type, Boolean isSize)
    {
        // With isSize false, the returned number identifies the order rather than the size.
        return RawTypeConverter.GetSize(type, isSize);
    }

    /// <summary>
    /// Obtains a name of the given raw type.
    /// </summary>
    /// <param name="value">Raw type.</param>
    /// <returns>A simple string name of the type.</returns>
    public static String GetTypeName(PlcRawType value)
    {
        return RawTypeConverter.GetTypeName(value);
    }
}
