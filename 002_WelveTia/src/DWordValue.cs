/*
 * Double-word address type. Every constructor fixes the raw type to DWord and hands the block or
 * area kind, number and offset to the PlcAddress2 base. Equality and ordering all go through the
 * base CompareTo, so two values are equal exactly when it returns 0; the operators add null
 * handling on top. A string converts implicitly by parsing and is accepted only when it describes
 * a DWord.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Welrator.Advanced;

[Serializable]
internal sealed class DWordValue : PlcAddress2, IEquatable<DWordValue>, IComparable<DWordValue>
{
    [DebuggerStepThrough]
    public DWordValue(BlockAddress block, int offset) : base(block, PlcRawType.DWord, offset)
    {
    }

    [DebuggerStepThrough]
    public DWordValue(BlockKind kind, int number, int offset) : base(kind, number, PlcRawType.DWord, offset)
    {
    }

    [DebuggerStepThrough]
    public DWordValue(BlockKind kind, int offset) : base(kind, PlcRawType.DWord, offset)
    {
    }

    /// <summary>
    /// Lets the serializer rebuild an instance through the base's serialization constructor.
    /// </summary>
    private DWordValue(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    [DebuggerStepThrough]
    public static bool operator <(DWordValue left, DWordValue right)
    {
        // A null left operand is rejected by the guard; > and >= swap their operands, so for them
        // it is the right operand that must be non-null.
        ArgumentGuard.ValidateNotNull(left, StringTable.Get(1156721094), false);
        return left.CompareTo(right) < 0;
    }

    [DebuggerStepThrough]
    public static bool operator <=(DWordValue left, DWordValue right)
    {
        ArgumentGuard.ValidateNotNull(left, StringTable.Get(1156721094), false);
        return left.CompareTo(right) <= 0;
    }

    [DebuggerStepThrough]
    public static bool operator !=(DWordValue left, DWordValue right)
    {
        return !(left == right);
    }

    [DebuggerStepThrough]
    public static bool operator ==(DWordValue left, DWordValue right)
    {
        // Two nulls are equal, and a null against a non-null is not; otherwise Equals decides
        // through CompareTo.
        if ((object)left == null)
        {
            return (object)right == null;
        }
        return left.Equals(right);
    }

    [DebuggerStepThrough]
    public static bool operator >(DWordValue left, DWordValue right)
    {
        return right < left;
    }

    [DebuggerStepThrough]
    public static bool operator >=(DWordValue left, DWordValue right)
    {
        return right <= left;
    }

    [DebuggerStepThrough]
    public static implicit operator DWordValue(string text)
    {
        PlcAddress2 address = PlcAddress2.Parse(text);
        // Text that parses to an address of another raw type, such as a byte address, throws
        // FormatException here instead of failing at the cast.
        if (address.GetDataType() != PlcRawType.DWord)
        {
            throw new FormatException(StringTable.Get(1156722485));
        }
        return (DWordValue)address;
    }

    public override int CompareTo(object obj)
    {
        return this.CompareTo(obj as DWordValue);
    }

    public int CompareTo(DWordValue other)
    {
        return base.CompareTo((PlcAddress2)other);
    }

    public override bool Equals(object obj)
    {
        return this.Equals(obj as DWordValue);
    }

    public bool Equals(DWordValue other)
    {
        return this.CompareTo(other) == 0;
    }

    public override int GetHashCode()
    {
        // Uses the base hash, in line with equality being decided by the base comparison.
        return base.GetHashCode();
    }
}
