/*
 * Maps a PlcType to a new process-image variable. For bool, byte, char and the numeric codes,
 * Create uses IsArray to choose between the array variable, sized by type.Length, and the single
 * variable. Date, time and string codes always give a single variable. The typed helpers call
 * Create and then check the result's type or set its value.
 */
using System;
using WelveTia.Advanced;

namespace PlcAccess {
  /// <summary>
  /// Erstellt Prozessabbildelemente passend zu einer Typdefinition.
  /// </summary>
  internal static class PlcValueFactory {
    public static IPlcValue<T> CreateTyped<T>(PlcType type) {
      var value = Create(type);
      // Throws ArgumentException when the variable created for the type code does not implement
      // IPlcValue<T>, that is, when T does not match the value type that code produces.
      if (value is IPlcValue<T>) {
        return (IPlcValue<T>)value;
      }

      throw new ArgumentException();
    }

    public static IPlcValue<T> CreateTypedWithValue<T>(PlcType type, T value) {
      var result = CreateTyped<T>(type);
      // The value is assigned through the Value property after the variable has been built.
      result.Value = value;

      return result;
    }

    public static IPlcValue Create(PlcType type) {
      Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);

      var code = type.TypeCode;
      // None has no variable and is reported as not supported, while unknown codes reach the
      // ArgumentException at the end.
      if (code == PlcTypeCode.None) {
        throw new NotSupportedException(StringResources.GetString(-1445227374));
      }

      // Every branch below passes this single address to the variable it creates.
      var address = (PlcTarget)type.Address;

      if (code == PlcTypeCode.Bool) {
        if (type.IsArray) {
          return new PlcBooleanArray(address, type.Length);
        }
        return new PlcBooleanTag(address);
      }

      if (code == PlcTypeCode.Byte) {
        if (type.IsArray) {
          return new PlcByteArray(address, type.Length);
        }
        return new ByteTag(address);
      }

      if (code == PlcTypeCode.Char) {
        if (type.IsArray) {
          return new PlcCharArray(address, type.Length);
        }
        return new PlcCharVariable(address);
      }

      if (code == PlcTypeCode.Int) {
        if (type.IsArray) {
          return new Int16ArrayTag(address, type.Length);
        }
        return new Int16Tag(address);
      }

      if (code == PlcTypeCode.Word) {
        if (type.IsArray) {
          return new PlcUInt16ArrayVariable(address, type.Length);
        }
        return new UInt16Variable(address);
      }

      if (code == PlcTypeCode.DInt) {
        if (type.IsArray) {
          return new PlcInt32Array(address, type.Length);
        }
        return new Int32Variable(address);
      }

      if (code == PlcTypeCode.DWord) {
        if (type.IsArray) {
          return new PlcDWordArray(address, type.Length);
        }
        return new PlcUInt32Tag(address);
      }

      if (code == PlcTypeCode.LInt) {
        if (type.IsArray) {
          return new PlcInt64Array(address, type.Length);
        }
        return new PlcInt64Tag(address);
      }

      if (code == PlcTypeCode.LWord) {
        if (type.IsArray) {
          return new UInt64ArrayValue(address, type.Length);
        }
        return new PlcUInt64Entity(address);
      }

      if (code == PlcTypeCode.Real) {
        if (type.IsArray) {
          return new PlcRealArray(address, type.Length);
        }
        return new PlcRealVariable(address);
      }

      if (code == PlcTypeCode.LReal) {
        if (type.IsArray) {
          return new LRealArray(address, type.Length);
        }
        return new LRealValue(address);
      }

      if (code == PlcTypeCode.Double) {
        if (type.IsArray) {
          return new PlcDoubleArray(address, type.Length);
        }
        return new PlcDoubleTag(address);
      }

      // Date and the other time codes ignore IsArray and Length and always produce a single
      // variable.
      if (code == PlcTypeCode.Date) {
        return new PlcEpoch(address);
      }

      if (code == PlcTypeCode.Time) {
        return new PlcTimeVariable(address);
      }

      if (code == PlcTypeCode.TimeOfDay) {
        return new TimeOfDayTag(address);
      }

      if (code == PlcTypeCode.S5Time) {
        return new S5TimeValue(address);
      }

      if (code == PlcTypeCode.DateTime) {
        return new PlcDateTimeVariable(address);
      }

      if (code == PlcTypeCode.DateTimeLong) {
        return new DateTimeTag(address);
      }

      if (code == PlcTypeCode.String) {
        // For String, Length is passed to PlcString along with the address.
        return new PlcString(address, type.Length);
      }

      // Any code not handled above, for example Object, ends here.
      throw new ArgumentException();
    }

    public static IPlcValue CreateValueWithData(PlcType type, object value) {
      var result = Create(type);
      // The untyped counterpart of CreateTypedWithValue: no type check happens here, and the Value
      // setter receives value as object.
      result.Value = value;

      return result;
    }
  }
}
