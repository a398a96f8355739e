/*
 * Turns a typed PLC value into one or more PlcVariable2 units that can be read or written.
 * CreateAll picks the raw and source element types from the type code. Booleans go through
 * CreateBoolArray or CreateBool, strings go to PlcStringTag, and everything else goes through
 * Create, which chooses an array or scalar tag from IsArray. Each unit keeps its PlcType and value
 * and starts with status code 0.
 */
using System.Collections.Generic;
using WelveTia.Advanced;

namespace PlcAccess;

internal abstract class PlcVariable2 : TagAccessor
{
    private PlcType plcType;

    private object value;

    public int GetSize()
    {
        // A Length of -1 counts as one element, so a scalar reports 1 and an array reports its
        // Length; DateTime then replaces either result with the type's Size.
        int num = ((plcType.Length != -1) ? GetPlcType().Length : 1);
        if (plcType.TypeCode == PlcTypeCode.DateTime)
        {
            num = plcType.Size;
        }
        return num;
    }

    public PlcStatusCode GetStatus2()
    {
        return (PlcStatusCode)GetStatusCode();
    }

    public bool IsSuccess()
    {
        return GetStatusCode() == 0;
    }

    protected PlcVariable2(PlcType type, object value)
    {
        // Guard2 checks type for null before it is stored; value gets no such check.
        Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);
        plcType = type;
        // Starts at 0, the code IsSuccess reports as success.
        SetStatusCode(0);
        this.value = value;
    }

    public PlcType GetPlcType()
    {
        return plcType;
    }

    public virtual object GetValue()
    {
        return value;
    }

    public virtual void SetValue(object value)
    {
        this.value = value;
    }

    /// <summary>
    /// Runs as an iterator, so the null check and the casts inside Create happen only when the
    /// caller starts enumerating, not when CreateAll is called. Type codes with no case here yield
    /// an empty sequence.
    /// </summary>
    public static IEnumerable<PlcVariable2> CreateAll(PlcType type, object value)
    {
        Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);
        switch (type.TypeCode)
        {
        case PlcTypeCode.Bool:
            if (type.IsArray)
            {
                foreach (PlcVariable2 item in CreateBoolArray(type, value))
                {
                    yield return item;
                }
            }
            else
            {
                foreach (PlcVariable2 item2 in CreateBool(type, value))
                {
                    yield return item2;
                }
            }
            break;
        case PlcTypeCode.Byte:
            yield return Create<byte, byte>(type, value);
            break;
        case PlcTypeCode.Char:
            yield return Create<char, char>(type, value);
            break;
        case PlcTypeCode.Date:
            yield return Create<ushort, System.DateTime>(type, value);
            break;
        case PlcTypeCode.DateTime:
            yield return Create<byte, System.DateTime>(type, value);
            break;
        case PlcTypeCode.DateTimeLong:
            yield return Create<byte, System.DateTime>(type, value);
            break;
        case PlcTypeCode.Double:
            yield return Create<double, double>(type, value);
            break;
        case PlcTypeCode.Int:
            yield return Create<short, short>(type, value);
            break;
        case PlcTypeCode.DInt:
            yield return Create<int, int>(type, value);
            break;
        case PlcTypeCode.LInt:
            yield return Create<long, long>(type, value);
            break;
        case PlcTypeCode.Real:
            yield return Create<float, float>(type, value);
            break;
        case PlcTypeCode.LReal:
            yield return Create<double, double>(type, value);
            break;
        case PlcTypeCode.S5Time:
            yield return Create<ushort, System.TimeSpan>(type, value);
            break;
        case PlcTypeCode.Time:
            yield return Create<int, System.TimeSpan>(type, value);
            break;
        case PlcTypeCode.TimeOfDay:
            yield return Create<uint, System.TimeSpan>(type, value);
            break;
        case PlcTypeCode.Word:
            yield return Create<ushort, ushort>(type, value);
            break;
        case PlcTypeCode.DWord:
            yield return Create<uint, uint>(type, value);
            break;
        case PlcTypeCode.LWord:
            yield return Create<ulong, ulong>(type, value);
            break;
        // String bypasses Create, so it always becomes one PlcStringTag built from a single
        // string.
        case PlcTypeCode.String:
            yield return new PlcStringTag<string, string>(type, (string)value);
            break;
        }
    }

    /// <summary>
    /// value must already be a TSource[] for array types or a TSource otherwise; a mismatched type
    /// throws InvalidCastException, and a null value for a value-type TSource throws
    /// NullReferenceException on unboxing.
    /// </summary>
    private static PlcVariable2 Create<TRaw, TSource>(PlcType type, object value)
    {
        if (type.IsArray)
        {
            return new PlcArrayValue<TRaw, TSource>(type, (TSource[])value);
        }
        return new PlcArrayTag<TRaw, TSource>(type, (TSource)value);
    }

    /// <summary>
    /// Packs a run of eight elements into one byte unit whenever the address is at bit 0 and at
    /// least eight elements remain; otherwise it emits a single bool unit. Example: ten elements
    /// from bit 0 give one byte unit for elements 0–7 and then bool units for 8 and 9; if only
    /// elements 0 and 2 are true, that byte is 5.
    /// </summary>
    private static IEnumerable<PlcVariable2> CreateBoolArray(PlcType type, object value)
    {
        PlcAddress address = type.Address;
        bool[] array = (bool[])value;
        int i = 0;
        while (i < array.Length)
        {
            if (address.BitNumber == 0 && (array.Length - i) / 8 > 0)
            {
                byte b = 0;
                for (int j = 0; j < 8; j++)
                {
                    // Element i + j sets bit j, so the first element of the run lands in the
                    // lowest bit.
                    if (array[i + j])
                    {
                        b = (byte)(b | (byte)(1 << j));
                    }
                }
                yield return Create<byte, byte>(PlcByteType.Of((PlcTarget)address), b);
                address = address.Offset(0, 1);
                // Adds 7 here, and the shared step below adds 1, moving past all eight packed
                // elements.
                i += 7;
            }
            else
            {
                yield return Create<byte, bool>(PlcBooleanType.Of((PlcTarget)address), array[i]);
                // A single bool moves the address through the third Offset argument instead of the
                // second used after a packed byte.
                address = address.Offset(0, 0, 1);
            }
            int num = i + 1;
            i = num;
        }
    }

    private static IEnumerable<PlcVariable2> CreateBool(PlcType type, object value)
    {
        yield return Create<byte, bool>(type, value);
    }
}
