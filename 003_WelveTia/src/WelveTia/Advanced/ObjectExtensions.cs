using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
namespace WelveTia.Advanced
{
  internal static class ObjectExtensions
  {
    [DebuggerStepThrough]
    public static string ToStringCurrent(this object value)
    {
      switch (value)
      {
        case null:
          return string.Empty;
        default:
          return Convert.ToString(value, (IFormatProvider) CultureInfo.CurrentCulture);
      }
    }

    [DebuggerStepThrough]
    public static string ToStringInvariant(this object value)
    {
      switch (value)
      {
        case null:
          return string.Empty;
        default:
          return Convert.ToString(value, (IFormatProvider) CultureInfo.InvariantCulture);
      }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T Identity<T>(this T value)
    {
      return value;
    }
  }
}
