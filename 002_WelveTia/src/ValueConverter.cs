/*
 * Adapts values between the raw .NET types read from the PLC and the types callers work with.
 * Times are kept as offsets from the fixed base WindowHighlanderDate: ToDateTime and AddEpoch add
 * a TimeSpan to it, and ToTimeSpan subtracts it again, so the two directions undo each other for
 * offsets at or above zero. ToCompatibleValue widens chars, unsigned numbers and time spans, and
 * ChangeType does a guarded IConvertible conversion.
 */
#region Using directives

using System;

#endregion

/// <summary>
///  Provides interchange helper methods.
/// </summary>
internal static class ValueConverter {

  /// <summary>
  /// Every time conversion in this class depends on this base, so changing it shifts all converted
  /// values.
  /// </summary>
  private readonly static DateTime WindowHighlanderDate = new DateTime(1899, 12, 30);

  /// <summary>
  ///  A helper routine used internally to adapt certain unmanaged data returned from PLC
  /// </summary>
  internal static object ChangeType(object o, Type targetType) {
    // Null, any string, and values already of the target type are returned unchanged, so a string
    // is never converted.
    if (null == o || o is String || targetType.IsInstanceOfType(o)) {
      return o;
    }
    // Conversion is tried only when both sides are IConvertible; Convert.ChangeType can still
    // throw for values it cannot map, and anything else comes back unconverted.
    if (o is IConvertible && typeof(IConvertible).IsAssignableFrom(targetType)) {
      return Convert.ChangeType(o, targetType);
    }
    return o;
  }

  /// <summary>
  ///  Constructs a <see cref="System.DateTime"/> value from <see cref="System.TimeSpan"/> value.
  /// </summary>
  /// <param name="timeOfDay">
  ///  The <see cref="System.TimeSpan"/> to convert to a <see cref="System.DateTime"/> value.
  /// </param>
  internal static DateTime ToDateTime(TimeSpan timeOfDay) {
    // Negative offsets throw; an offset of 1 day 2 hours gives the day after the base date at
    // 02:00.
    if (timeOfDay < TimeSpan.Zero) {
      throw new OverflowException(StringTable.GetString(1156718939));
    }
    return WindowHighlanderDate + timeOfDay;
  }

  /// <summary>
  ///  Converts a <see cref="System.Char"/> type to <see cref="System.String"/> type.
  /// </summary>
  /// <param name="from">
  ///  The <see cref="System.Char"/> instance to convert.
  /// </param>
  internal static String CharToString(Char from) {
    return from.ToString();
  }

  /// <summary>
  ///  Converts an array of <see cref="System.Char"/> to array of <see cref="System.String"/>.
  /// </summary>
  /// <param name="from">
  ///  The <see cref="System.Char"/> array to convert.
  /// </param>
  internal static String[] CharsToStrings(Char[] from) {
    // A null array throws NullReferenceException here, while StringsToChars returns null for null
    // input.
    String[] dataCopy = new String[from.Length];
    for (Int32 count = 0; count < from.Length; count++) {
      dataCopy[count] = CharToString(from[count]);
    }
    return dataCopy;
  }

  /// <summary>
  ///  Gets the corresponding <see cref="System.DateTime"/> value from the given <see cref="System.TimeSpan"/>.
  /// </summary>
  /// <param name="value">
  ///  The <see cref="System.TimeSpan"/> to convert.
  /// </param>
  internal static DateTime AddEpoch(TimeSpan value) {
    return WindowHighlanderDate + value;
  }

  /// <summary>
  ///  Gets the character corresponding to the given string.
  /// </summary>
  /// <param name="value">
  ///  The string to convert.
  /// </param>
  internal static Char FirstChar(String value) {
    // Null or empty input gives the null character; longer strings keep only their first
    // character, so "AB" gives 'A'.
    if (String.IsNullOrEmpty(value)) return '\0';
    return value[0];
  }

  /// <summary>
  ///  Converts an array of <see cref="System.String"/> to array of <see cref="System.Char"/>.
  /// </summary>
  /// <param name="values">
  ///  The <see cref="System.String"/> array to convert.
  /// </param>
  internal static Char[] StringsToChars(String[] values) {
    if (null == values)
      return null;
    Char[] campfireData = new Char[values.Length];
    for (Int32 count = 0; count < values.Length; count++) {
      campfireData[count] = FirstChar(values[count]);
    }
    return campfireData;
  }

  /// <summary>
  ///  A helper routine used internally to adapt certain unmanaged data returned from PLC.
  /// </summary>
  internal static object ToCompatibleValue(object value) {
    // UInt16 widens to Int32 and UInt32 to Double, so a value such as 4000000000 keeps its size;
    // null and unmatched types pass through.
    if (value is Char)
      return ValueConverter.CharToString((Char)value);
    else if (value is Char[])
      return ValueConverter.CharsToStrings((Char[])value);
    else if (value is TimeSpan)
      return ValueConverter.ToDateTime((TimeSpan)value);
    else if (value is UInt16)
      return (Int32)(UInt16)value;
    else if (value is UInt32)
      return (Double)(UInt32)value;
    else if (value is UInt16[])
      return Array.ConvertAll((UInt16[])value, item => (Int32)item);
    else if (value is UInt32[])
      return Array.ConvertAll((UInt32[])value, item => (Double)item);
    else
      return value;
  }

  /// <summary>
  ///  Gets the corresponding <see cref="System.TimeSpan"/> value from the given <see cref="System.DateTime"/>.
  /// </summary>
  /// <param name="value">
  ///  The <see cref="System.DateTime"/> to convert.
  /// </param>
  internal static TimeSpan ToTimeSpan(DateTime value) {
    // Dates before the base would give a negative span; ToTimeSpan(ToDateTime(t)) returns t for
    // any t at or above zero.
    if (value < WindowHighlanderDate) {
      throw new OverflowException(StringTable.GetString(1156718939));
    }
    else {
      return value - WindowHighlanderDate;
    }
  }

  internal static TimeSpan GetTimeOfDay(DateTime value) {
    return value.TimeOfDay;
  }
}
