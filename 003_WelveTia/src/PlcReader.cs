/*
 * Builds and describes typed readers for one PLC data item. EnumerateTypeReaders maps a PlcType's
 * type code to a reader whose generic arguments pair a raw element type with a result type, and
 * CreateReader then picks array or scalar form. Each reader keeps the PlcType it was built with
 * and reports its element count, status code and success from Result. Subclasses supply GetValue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using WelveTia;
using WelveTia.Advanced;

abstract class PlcReader : IPS7RdMulti
{
    #region Constructors
    /// <summary>
    /// Result starts at 0, which IsSuccess treats as success until it is changed.
    /// </summary>
    protected PlcReader(PlcType varTyp)
    {
        ArgumentGuard.ValidateNotNull(varTyp, StringResolver.GetString(1596915170), false);
        this.plcType = varTyp;
        this.Result = 0;
    }
    #endregion Constructors
    #region Methods
    public int GetElementCount()
    {
        // A Length of -1 marks a scalar and counts as one element; a bool[12] type gives 12.
        var length = plcType.Length == -1 ? 1 : GetPlcType().Length;
        var typeCode = GetPlcType().TypeCode;
        // The two date-and-time codes count by Size rather than Length, to match the byte-based
        // raw readers they get in EnumerateTypeReaders.
        if (typeCode == PlcTypeCode.DateTime || typeCode == PlcTypeCode.DateTimeLong)
        {
            length = this.plcType.Size;
        }
        return length;
    }

    public PlcStatusCode GetStatusCode()
    {
        // Result is cast as it stands, so a nonzero value becomes whichever PlcStatusCode shares
        // that number.
        return (PlcStatusCode)Result;
    }

    public bool IsSuccess()
    {
        return Result == 0;
    }

    // The PlcType of the IPS7 Read method, e.g. bool[12]
    public PlcType GetPlcType()
    {
        return this.plcType;
    }

    /// <summary>
    /// Value of the data item.
    /// </summary>
    public abstract object GetValue();
    #endregion Methods
    #region Fields
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PlcType plcType;
    #endregion Fields
    #region Factory
    #region Methods
    /// <summary>
    /// As an iterator, this method runs its null check only when enumeration begins, not at the
    /// call. Every branch tests a different type code, so at most one reader is yielded, and a code
    /// with no branch yields an empty sequence.
    /// </summary>
    public static IEnumerable<PlcReader> EnumerateTypeReaders(PlcType a)
    {
        ArgumentGuard.ValidateNotNull(a, StringResolver.GetString(1596915170), false);
        var typeCode = a.TypeCode;
        if (typeCode == PlcTypeCode.Bool)
        {
            yield return CreateReader<byte, bool>(a);
        }
        if (typeCode == PlcTypeCode.Byte)
        {
            yield return CreateReader<byte, byte>(a);
        }
        if (typeCode == PlcTypeCode.Char)
        {
            yield return CreateReader<char, char>(a);
        }
        if (typeCode == PlcTypeCode.Date)
        {
            yield return CreateReader<ushort, DateTime>(a);
        }
        if (typeCode == PlcTypeCode.DateTime)
        {
            yield return CreateReader<byte, DateTime>(a);
        }
        if (typeCode == PlcTypeCode.DateTimeLong)
        {
            yield return CreateReader<byte, DateTime>(a);
        }
        if (typeCode == PlcTypeCode.Double)
        {
            yield return CreateReader<double, double>(a);
        }
        if (typeCode == PlcTypeCode.Int)
        {
            yield return CreateReader<short, short>(a);
        }
        if (typeCode == PlcTypeCode.DInt)
        {
            yield return CreateReader<int, int>(a);
        }
        if (typeCode == PlcTypeCode.LInt)
        {
            yield return CreateReader<long, long>(a);
        }
        if (typeCode == PlcTypeCode.Real)
        {
            yield return CreateReader<float, float>(a);
        }
        if (typeCode == PlcTypeCode.LReal)
        {
            yield return CreateReader<double, double>(a);
        }
        if (typeCode == PlcTypeCode.S5Time)
        {
            yield return CreateReader<ushort, TimeSpan>(a);
        }
        if (typeCode == PlcTypeCode.Time)
        {
            yield return CreateReader<int, TimeSpan>(a);
        }
        if (typeCode == PlcTypeCode.TimeOfDay)
        {
            yield return CreateReader<uint, TimeSpan>(a);
        }
        if (typeCode == PlcTypeCode.Word)
        {
            yield return CreateReader<ushort, ushort>(a);
        }
        if (typeCode == PlcTypeCode.DWord)
        {
            yield return CreateReader<uint, uint>(a);
        }
        if (typeCode == PlcTypeCode.LWord)
        {
            yield return CreateReader<ulong, ulong>(a);
        }
        if (typeCode == PlcTypeCode.String)
        {
            // Strings skip CreateReader and get a StringReader whether or not the type is an
            // array.
            yield return new StringReader<string, string>(a);
        }
        yield break;
    }

    /// <summary>
    /// Array types get an ArrayReader; every other type gets a ScalarArrayReader.
    /// </summary>
    static PlcReader CreateReader<TRaw, TResult>(PlcType a)
    {
        if (a.IsArray)
        {
            return new ArrayReader<TRaw, TResult>(a);
        }
        return new ScalarArrayReader<TRaw, TResult>(a);
    }
    #endregion Methods
    #endregion Factory
}
