using System;
using WelveTia.Advanced;

/// <summary>
/// Factory class providing methods to create PlcValue object's.
/// </summary>
internal static class PlcValueFactory
{

    /// <summary>
    /// Creates an <see cref="IPlcValue{T}"/> object for a <see cref="PlcType"/> with a specific type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    /// <param name="type">The PlcType of the PLC variable.</param>
    /// <returns>The IPlcValue object.</returns>
    /// <exception cref="ArgumentException">An <see cref="IPlcValue{T}"/> can not be created because the specified <paramref name="type"/> is incompatible with <typeparamref name="T"/>.</exception>
    public static WelveTia.Advanced.IPlcValue<T> GetTypedValue<T>(WelveTia.Advanced.PlcType type)
    {
        var value = CreateValue(type);
        // The value is created first and then checked against T, so a type code whose value class
        // does not implement IPlcValue<T> ends in an ArgumentException and not in a cast error.
        if (value is IPlcValue<T> result)
        {
            return result;
        }

        throw new ArgumentException();
    }

    /// <summary>
    /// Creates an <see cref="IPlcValue{T}"/> object for a <see cref="PlcType"/> with a specific type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    /// <param name="type">The PlcType of the PLC variable.</param>
    /// <param name="value">The value of the object.</param>
    /// <returns>The IPlcValue object.</returns>
    /// <exception cref="ArgumentException">An <see cref="IPlcValue{T}"/> can not be created because the specified <paramref name="type"/> is incompatible with <typeparamref name="T"/>.</exception>
    public static WelveTia.Advanced.IPlcValue<T> CreateTypedValue<T>(WelveTia.Advanced.PlcType type, T value)
    {
        var plcValue = PlcValueFactory.GetTypedValue<T>(type);
        // The value is assigned after the type check, so a mismatched T never reaches the setter.
        plcValue.Value = value;
        return plcValue;
    }

    /// <summary>
    /// Creates an <see cref="WelveTia.Advanced.IPlcValue"/> object for a <see cref="PlcType"/>.
    /// </summary>
    /// <param name="type">The PlcType of the PLC variable.</param>
    /// <returns>The IPlcValue object.</returns>
    /// <exception cref="ArgumentException">The type is invalid.</exception>
    /// <exception cref="ArgumentNullException">The type is null.</exception>
    public static WelveTia.Advanced.IPlcValue CreateValue(WelveTia.Advanced.PlcType type)
    {
        ArgumentGuard.ValidateNotNull(type, StringResolver.GetString(1596915170), false);

        // Only the numeric and Bool/Byte/Char codes respect IsArray. Date, time and String codes
        // always create a single value, and String takes Length as its size. Undefined keeps
        // Address untyped and yields a PlcNull.
        return type.TypeCode switch
        {
            WelveTia.Advanced.PlcTypeCode.Empty => new PlcNull(type.Address, type.Length),
            WelveTia.Advanced.PlcTypeCode.Bool => type.IsArray ? new PlcBooleanArray((WelveTia.Advanced.PlcIdentity)type.Address, type.Length) : new PlcBoolean((WelveTia.Advanced.PlcIdentity)type.Address),
            WelveTia.Advanced.PlcTypeCode.Byte => type.IsArray ? new PlcByteArray((WelveTia.Advanced.PlcIdentity)type.Address, type.Length) : new PlcByte((WelveTia.Advanced.PlcIdentity)type.Address),
            WelveTia.Advanced.PlcTypeCode.Char => type.IsArray ? new PlcCharArray((WelveTia.Advanced.PlcIdentity)type.Address, type.Length) : new PlcChar((WelveTia.Advanced.PlcIdentity)type.Address),
            WelveTia.Advanced.PlcTypeCode.Int => type.IsArray ? new PlcInt16Array((WelveTia.Advanced.PlcIdentity)type.Address, type.Length) : new PlcInt16((WelveTia.Advanced.PlcIdentity)type.Address),
            WelveTia.Advanced.PlcTypeCode.Word => type.IsArray ? new PlcUInt16Array((WelveTia.Advanced.PlcIdentity)type.Address, type.Length) : new PlcUInt16((WelveTia.Advanced.PlcIdentity)type.Address),
            WelveTia.Advanced.PlcTypeCode.DInt => type.IsArray ? new PlcInt32Array((WelveTia.Advanced.PlcIdentity)type.Address, type.Length) : new PlcInt32((WelveTia.Advanced.PlcIdentity)type.Address),
            WelveTia.Advanced.PlcTypeCode.DWord => type.IsArray ? new PlcUInt32Array((WelveTia.Advanced.PlcIdentity)type.Address, type.Length) : new PlcUInt32((WelveTia.Advanced.PlcIdentity)type.Address),
            WelveTia.Advanced.PlcTypeCode.LInt => type.IsArray ? new PlcInt64Array((WelveTia.Advanced.PlcIdentity)type.Address, type.Length) : new PlcInt64((WelveTia.Advanced.PlcIdentity)type.Address),
            WelveTia.Advanced.PlcTypeCode.LWord => type.IsArray ? new PlcUInt64Array((WelveTia.Advanced.PlcIdentity)type.Address, type.Length) : new PlcUInt64((WelveTia.Advanced.PlcIdentity)type.Address),
            WelveTia.Advanced.PlcTypeCode.Real => type.IsArray ? new PlcRealArray((WelveTia.Advanced.PlcIdentity)type.Address, type.Length) : new PlcReal((WelveTia.Advanced.PlcIdentity)type.Address),
            WelveTia.Advanced.PlcTypeCode.LReal => type.IsArray ? new PlcLRealArray((WelveTia.Advanced.PlcIdentity)type.Address, type.Length) : new PlcLReal((WelveTia.Advanced.PlcIdentity)type.Address),
            WelveTia.Advanced.PlcTypeCode.Double => type.IsArray ? new PlcDoubleArray((WelveTia.Advanced.PlcIdentity)type.Address, type.Length) : new PlcDouble((WelveTia.Advanced.PlcIdentity)type.Address),
            WelveTia.Advanced.PlcTypeCode.Date => new PlcDate((WelveTia.Advanced.PlcIdentity)type.Address),
            WelveTia.Advanced.PlcTypeCode.Time => new PlcTime((WelveTia.Advanced.PlcIdentity)type.Address),
            WelveTia.Advanced.PlcTypeCode.TimeOfDay => new PlcTimeOfDay((WelveTia.Advanced.PlcIdentity)type.Address),
            WelveTia.Advanced.PlcTypeCode.S5Time => new PlcS5Time((WelveTia.Advanced.PlcIdentity)type.Address),
            WelveTia.Advanced.PlcTypeCode.DateTime => new PlcDateTime((WelveTia.Advanced.PlcIdentity)type.Address),
            WelveTia.Advanced.PlcTypeCode.DateTimeLong => new PlcDateTimeLong((WelveTia.Advanced.PlcIdentity)type.Address),
            WelveTia.Advanced.PlcTypeCode.String => new PlcString((WelveTia.Advanced.PlcIdentity)type.Address, type.Length),
            _ => throw new ArgumentException(),
        };
    }

    /// <summary>
    /// Creates an <see cref="WelveTia.Advanced.IPlcValue"/> object for a <see cref="PlcType"/>.
    /// </summary>
    /// <param name="type">The PlcType of the PLC variable.</param>
    /// <param name="value">The value of the object.</param>
    /// <returns>The IPlcValue object.</returns>
    /// <exception cref="ArgumentException">The type is invalid.</exception>
    /// <exception cref="ArgumentNullException">The type is null.</exception>
    public static WelveTia.Advanced.IPlcValue CreateObjectValue(WelveTia.Advanced.PlcType type, object value)
    {
        var plcValue = CreateValue(type);
        // The value passes through the untyped setter, so any check of its runtime type is done by
        // the created value and not here.
        plcValue.Value = value;
        return plcValue;
    }
}
