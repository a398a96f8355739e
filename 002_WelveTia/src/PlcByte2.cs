/*
 * Represents a controller address whose data type is fixed to a byte, adding typed ordering,
 * equality and parsing on top of the base address. Every constructor passes the byte type to the
 * base, and comparison and hashing both defer to the base class, so equality, ordering and hash
 * codes stay consistent with each other.
 */
using Welrator.Advanced;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

[Serializable]
internal sealed class PlcByte2 : PlcAddress2, IEquatable<PlcByte2>, IComparable<PlcByte2>
{
    [DebuggerStepThrough]
    public PlcByte2(BlockAddress block, int offset) :base(block, PlcRawType.Byte, offset)
    {
    }

    [DebuggerStepThrough]
    public PlcByte2(BlockKind kind, int number, int offset) :base(kind, number, PlcRawType.Byte, offset)
    {
    }

    [DebuggerStepThrough]
    public PlcByte2(BlockKind kind, int offset) :base(kind, PlcRawType.Byte, offset)
    {
    }

    protected PlcByte2(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    [DebuggerStepThrough]
    public static bool operator <(PlcByte2 left, PlcByte2 right)
    {
        // Only the left operand is checked for null; the right operand goes straight to CompareTo.
        ArgumentGuard.ValidateNotNull(left, StringTable.Get(1156721094), false);
        return left.CompareTo(right) < 0;
    }

    [DebuggerStepThrough]
    public static bool operator <=(PlcByte2 left, PlcByte2 right)
    {
        ArgumentGuard.ValidateNotNull(left, StringTable.Get(1156721094), false);
        return left.CompareTo(right) <= 0;
    }

    [DebuggerStepThrough]
    public static bool operator !=(PlcByte2 left, PlcByte2 right)
    {
        return !(left == right);
    }

    [DebuggerStepThrough]
    public static bool operator ==(PlcByte2 left, PlcByte2 right)
    {
        // Two nulls are equal and a null never equals a non-null value, so Equals is only called
        // on a non-null left operand.
        if ((object)left == null)
        {
            return (object)right == null;
        }

        return left.Equals(right);
    }

    [DebuggerStepThrough]
    public static bool operator >(PlcByte2 left, PlcByte2 right)
    {
        return right < left;
    }

    [DebuggerStepThrough]
    public static bool operator >=(PlcByte2 left, PlcByte2 right)
    {
        return right <= left;
    }

    [DebuggerStepThrough]
    public static implicit operator PlcByte2(string value)
    {
        PlcAddress2 address = PlcAddress2.Parse(value);
        // Text that parses as a valid address of any other data type is rejected with a
        // FormatException instead of being cast.
        if (address.GetDataType() != PlcRawType.Byte)
        {
            throw new FormatException(StringTable.Get(1156722611));
        }

        return (PlcByte2)address;
    }

    public BitValue ToRange(int index)
    {
        return new BitValue(GetArea(), GetByteOffset(), index);
    }

    public override int CompareTo(object obj)
    {
        return CompareTo(obj as PlcByte2);
    }

    public int CompareTo(PlcByte2 other)
    {
        return base.CompareTo(other);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as PlcByte2);
    }

    public bool Equals(PlcByte2 other)
    {
        // Equality is defined as comparing equal, so Equals can never disagree with the ordering.
        return CompareTo(other) == 0;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
