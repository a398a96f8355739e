/*
 * A block address restricted to the Timer kind, with value semantics. Ordering and equality both
 * defer to the BlockAddress comparison. Conversion from a string parses the text and rejects any
 * other kind. CreateField yields a WordTag for a numbered field of this address.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;

[System.Serializable()]
internal sealed class PlcTypeDescriptor : BlockAddress, System.IEquatable<PlcTypeDescriptor>, System.IComparable<PlcTypeDescriptor> {
    [DebuggerStepThrough]
    internal PlcTypeDescriptor() : base(BlockKind.Timer) {}
    [DebuggerStepThrough]
    protected PlcTypeDescriptor(SerializationInfo info, StreamingContext context) : base(info, context) {}
    [DebuggerStepThrough]
    public static Boolean operator <(PlcTypeDescriptor left, PlcTypeDescriptor right) {
        // The left operand is checked with ArgumentGuard.ValidateNotNull before its CompareTo runs;
        // the right operand may be null and is passed on as is.
        ArgumentGuard.ValidateNotNull(left, "obj", false);
        return left.CompareTo(right) < 0;
    }
    [DebuggerStepThrough]
    public static Boolean operator <=(PlcTypeDescriptor left, PlcTypeDescriptor right) {
        ArgumentGuard.ValidateNotNull(left, "obj", false);
        return left.CompareTo(right) <= 0;
    }
    [DebuggerStepThrough]
    public static Boolean operator !=(PlcTypeDescriptor left, PlcTypeDescriptor right) {
        return (left == right) == false;
    }
    [DebuggerStepThrough]
    public static Boolean operator ==(PlcTypeDescriptor left, PlcTypeDescriptor right) {
        // Two nulls are equal and a null never equals a non-null; otherwise Equals decides, which
        // means CompareTo returning 0.
        Boolean flag = !(left is null);
        if (flag) {
            flag = left.Equals(right);
        } else {
            flag = right is null;
        }
        return flag;
    }
    [DebuggerStepThrough]
    public static Boolean operator >(PlcTypeDescriptor left, PlcTypeDescriptor right) {
        // Swapping the operands reuses < and <=, so the null check then applies to the right-hand
        // operand.
        return right < left;
    }
    [DebuggerStepThrough]
    public static Boolean operator >=(PlcTypeDescriptor left, PlcTypeDescriptor right) {
        return right <= left;
    }
    [DebuggerStepThrough]
    public static implicit operator PlcTypeDescriptor(String value) {
        BlockAddress address = BlockAddress.Parse(value);
        // A string that parses to any kind other than Timer raises FormatException, so the cast
        // below only sees Timer addresses.
        if (address.GetKind() != BlockKind.Timer) {
            throw new System.FormatException(StringTable.Get(1156722451));
        }
        return ((PlcTypeDescriptor)(address));
    }
    public override Int32 CompareTo(Object obj) {
        // A non-PlcTypeDescriptor argument becomes null through the as cast before it reaches the
        // typed overload.
        return this.CompareTo((obj as PlcTypeDescriptor));
    }
    public Int32 CompareTo(PlcTypeDescriptor other) {
        return base.CompareTo(((BlockAddress)(other)));
    }
    public override Boolean Equals(Object obj) {
        return this.Equals((obj as PlcTypeDescriptor));
    }
    public Boolean Equals(PlcTypeDescriptor other) {
        return (this.CompareTo(other) == 0);
    }
    public override Int32 GetHashCode() {
        return base.GetHashCode();
    }
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
        base.GetObjectData(info, context);
    }
    public WordTag CreateField(Int32 index) {
        return new WordTag(((BlockAddress)(this)), index);
    }
}
