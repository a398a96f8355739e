/*
 * Converts text to a requested type, unwrapping Nullable first, with special cases for strings,
 * enums and Guid.
 */
using System;
using System.Globalization;

internal static class ValueConverter2
{
  private static T ConvertValue<T>(string valueStr, T defaultValue)
  {
    Type type = Nullable.GetUnderlyingType(typeof (T)) ?? typeof (T);
    if (type == typeof (string))
      return (T) (object) StringExtensions.TrimOrEmpty(valueStr);
    if (type.IsEnum)
    {
      // IsDefined matches names case-sensitively, so only exact names parse and numeric strings do
      // not; any other text returns defaultValue.
      if (Enum.IsDefined(type, (object) valueStr))
        return (T) Enum.Parse(type, valueStr, true);
      return defaultValue;
    }
    return type == typeof (Guid) ? (T) (object) new Guid(valueStr) : (T) Convert.ChangeType((object) valueStr, type, (IFormatProvider) CultureInfo.InvariantCulture);
  }
}
