/*
 * Defines the shared base for controller values that can be ordered, compared, hashed, serialized
 * and printed, and turns text into whichever concrete value parses first. Subclasses must supply
 * all comparison, equality, hash, serialization and text logic; the operators here only route to
 * it.
 */
using Welrator.Advanced;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;

[Serializable]
internal abstract class PlcValue2 : IComparable, ISerializable
{
	protected PlcValue2()
	{
	}

    [DebuggerStepThrough]
    public static bool operator <(PlcValue2 left, PlcValue2 right)
    {
        ArgumentGuard.ValidateNotNull(left, StringTable.Get(1156721094), false);
        return left.CompareTo(right) < 0;
    }

    [DebuggerStepThrough]
    public static bool operator <=(PlcValue2 left, PlcValue2 right)
    {
        ArgumentGuard.ValidateNotNull(left, StringTable.Get(1156721094), false);
        return left.CompareTo(right) <= 0;
    }

    [DebuggerStepThrough]
    public static bool operator !=(PlcValue2 left, PlcValue2 right)
    {
        return !(left == right);
    }

    [DebuggerStepThrough]
    public static bool operator ==(PlcValue2 left, PlcValue2 right)
    {
        // Two nulls compare equal and null against non-null is unequal, so Equals runs only on a
        // non-null left operand.
        if ((object)left == null)
        {
            return (object)right == null;
        }

        return left.Equals(right);
    }

    [DebuggerStepThrough]
    public static bool operator >(PlcValue2 left, PlcValue2 right)
    {
        return right < left;
    }

    [DebuggerStepThrough]
    public static bool operator >=(PlcValue2 left, PlcValue2 right)
    {
        return right <= left;
    }

    [DebuggerStepThrough]
    public static implicit operator PlcValue2(string value)
    {
        PlcAddress2 result = null;
        // Parsers run in a fixed order, address, then block address, then trimmed name, and the
        // first success wins; text valid as both an address and a block address therefore always
        // becomes an address.
        if (PlcAddress2.TryParse(value, out result))
        {
            return result;
        }

        BlockAddress result2 = null;
        if (BlockAddress.TryParse(value, out result2))
        {
            return result2;
        }

        TrimmedName result3 = null;
        if (TrimmedName.TryParse(value, out result3))
        {
            return result3;
        }

        // Reached only when none of the three parsers accepts the text.
        throw new FormatException(StringTable.Get(1156724716));
    }

    public abstract int CompareTo(object obj);

    public abstract override bool Equals(object obj);

    public abstract override int GetHashCode();

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public abstract void GetObjectData(SerializationInfo info, StreamingContext context);

    public abstract override string ToString();
}
