/*
 * Array tag of ushort values tied to a UInt16ArrayVariable. It reads and writes whole arrays
 * through the connection, copies results into the local value array, and exposes each element as a
 * UShortTag. Constructors that take values size the variable from values.Length, and those that
 * take a length start with an empty value array.
 */
using System;
using Welrator.Advanced;
internal sealed class UInt16Tag : ArrayTagBase<ushort, UShortTag> {
    public UInt16Tag(UInt16ArrayVariable variable) : base((AbstractVariable)variable, global::System.Array.Empty<ushort>()) {
    }
    public UInt16Tag(Address address, int length) : this(UInt16ArrayVariable.Create(address, length)) {
    }
    public UInt16Tag(Address address, params ushort[] values) : this(UInt16ArrayVariable.Create(address, values.Length), values) {
    }
    public UInt16Tag(UInt16ArrayVariable variable, params ushort[] values) : base((AbstractVariable)variable, values) {
    }
    public UInt16Tag(Address address, CacheKey name, int length) : base((AbstractVariable)UInt16ArrayVariable.Create(address, length), name, global::System.Array.Empty<ushort>()) {
    }
    public UInt16Tag(Address address, CacheKey name, params ushort[] values) : base((AbstractVariable)UInt16ArrayVariable.Create(address, values.Length), name, values) {
    }
    public UInt16Tag(UInt16ArrayVariable variable, CacheKey name, params ushort[] values) : base((AbstractVariable)variable, name, values) {
    }
    protected override UShortTag CreateElement(int index) {
        // Each element tag uses the variable's element operand at that index, a name formatted
        // from this tag's name and the index, and the current value at that index.
        WordTag elementType = (WordTag)(object)Type.GetElement(index);
        string elementName = string.Format(ResourceStrings2.GetString(-1955383918), (object)Name, (object)index);
        return new UShortTag(elementType, (CacheKey)elementName, this[index]);
    }
    protected override ushort[] ReadValues(PlcDeviceConnection connection) {
        ushort[] values = connection.ReadUInt16((UInt16ArrayVariable)(object)Type);
        ushort[] buffer = GetValue();
        // Only the overlapping part is copied. With a 4-element buffer and 6 values read, elements
        // 0 to 3 are updated and the extra two are dropped; with 2 values read, elements 2 and 3
        // keep their earlier contents.
        System.Array.Copy((System.Array)values, (System.Array)buffer, System.Math.Min(values.Length, buffer.Length));
        return GetValue();
    }
    protected override NativeValueBase CreateFromBuffer(AccessContext address) {
        // The new tag at the given address gets this tag's name and the result of GetValueCopy.
        return new UInt16Tag((Address)address, Name, GetValueCopy());
    }
    protected override void WriteValues(PlcDeviceConnection connection, ushort[] values) {
        // The full input array goes to the device first, and only afterwards is the overlapping
        // part copied into the buffer, so a write that throws leaves the buffer untouched.
        connection.WriteUInt16((UInt16ArrayVariable)(object)Type, values);
        ushort[] buffer = GetValue();
        System.Array.Copy((System.Array)values, (System.Array)buffer, System.Math.Min(values.Length, buffer.Length));
    }
}
