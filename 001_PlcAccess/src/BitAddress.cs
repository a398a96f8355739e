/*
 * Represents a single-bit address on the Connection base, and every public constructor fixes the
 * raw type to PlcRawType.Bit. Ordering and equality follow one path: the operators call CompareTo,
 * which casts to Connection and defers to the base comparison, and Equals means that comparison
 * returned zero. Strings convert implicitly through the shared Parse, and results that are not
 * bits are rejected.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using WelveTia.Advanced;

[Serializable]
internal sealed class BitAddress : Connection, IEquatable<BitAddress>, IComparable<BitAddress>
{
    [DebuggerStepThrough]
    public BitAddress(BlockReference hardwareId, int offset, int bitNumber) :
        base(hardwareId, PlcRawType.Bit, offset, bitNumber)
    {
    }

    [DebuggerStepThrough]
    public BitAddress(AreaKind location, int offset, int length, int bitNumber) :
        base(location, offset, PlcRawType.Bit, length, bitNumber)
    {
    }

    [DebuggerStepThrough]
    public BitAddress(AreaKind location, int offset, int bitNumber) :
        base(location, PlcRawType.Bit, offset, bitNumber)
    {
    }

    /// <summary>
    /// Deserialization constructor, where the base restores all state because this type declares no
    /// fields of its own.
    /// </summary>
    protected BitAddress(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }

    [DebuggerStepThrough]
    public static bool operator <(BitAddress left, BitAddress right)
    {
        // Only the left operand is guarded because CompareTo is called on it; the > and >=
        // operators swap their operands, so for them this guard applies to their right side.
        ArgumentGuard.NotNull(left, StringResolver.GetString(1496446279), false);
        return left.CompareTo(right) < 0;
    }

    [DebuggerStepThrough]
    public static bool operator <=(BitAddress left, BitAddress right)
    {
        ArgumentGuard.NotNull(left, StringResolver.GetString(1496446279), false);
        return left.CompareTo(right) <= 0;
    }

    [DebuggerStepThrough]
    public static bool operator !=(BitAddress left, BitAddress right)
    {
        return !(left == right);
    }

    [DebuggerStepThrough]
    public static bool operator ==(BitAddress left, BitAddress right)
    {
        // The reference-null casts keep this check from recursing into the operator; two nulls are
        // equal, and a null left never equals a non-null right.
        if ((object)left == null) return (object)right == null;
        return left.Equals(right);
    }

    [DebuggerStepThrough]
    public static bool operator >(BitAddress left, BitAddress right)
    {
        return right < left;
    }

    [DebuggerStepThrough]
    public static bool operator >=(BitAddress left, BitAddress right)
    {
        return right <= left;
    }

    [DebuggerStepThrough]
    public static implicit operator BitAddress(string address)
    {
        var parsedAddress = Parse(address);
        // Parse can yield other address kinds, and only a result whose GetDataType() is 0 is
        // accepted; anything else throws FormatException here instead of failing at the cast
        // below.
        if (parsedAddress.GetDataType() != 0)
            throw new FormatException(StringResolver.GetString(1496447979));
        return (BitAddress) parsedAddress;
    }

    public override int CompareTo(object obj)
    {
        return CompareTo(obj as BitAddress);
    }

    public int CompareTo(BitAddress other)
    {
        return base.CompareTo((Connection) other);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as BitAddress);
    }

    public bool Equals(BitAddress other)
    {
        return CompareTo(other) == 0;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
