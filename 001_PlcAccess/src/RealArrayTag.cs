/*
 * Array tag of PLC REAL values held as floats. Constructors build the device area with
 * DeviceArea.azp from an address and either a count or the length of the initial values. Reads go
 * through the connection's ReadReal and writes through WriteReal, and both are mirrored into the
 * tag's current Value array.
 */
using WelveTia.Advanced;

internal sealed class RealArrayTag : ArrayTag2<float, TagElement> {
    public RealArrayTag(DeviceArea e)
        : base((BufferBase)e, new float[0]) {
    }

    public RealArrayTag(Address e, int @as)
        : this(DeviceArea.azp(e, @as)) {
    }

    public RealArrayTag(Address e, params float[] @as)
        : this(DeviceArea.azp(e, @as.Length), @as) {
    }

    public RealArrayTag(DeviceArea e, params float[] @as)
        : base((BufferBase)e, @as) {
    }

    /// <summary>
    /// With only a count given, the starting values are an empty array.
    /// </summary>
    public RealArrayTag(Address e, TagName @as, int by)
        : base((BufferBase)DeviceArea.azp(e, by), @as, new float[0]) {
    }

    public RealArrayTag(Address e, TagName @as, params float[] by)
        : base((BufferBase)DeviceArea.azp(e, by.Length), @as, by) {
    }

    public RealArrayTag(DeviceArea e, TagName @as, params float[] by)
        : base((BufferBase)e, @as, by) {
    }

    protected override TagElement GetElement(int e) {
        DataTypeInfo type = (DataTypeInfo)(object)Type.ath(e);
        string text = global::System.String.Format(StringResolver.GetString(1496447531), (object)Name, (object)e);
        return new TagElement(type, (TagName)text, this[e]);
    }

    protected override float[] ReadFromPlc(PlcDeviceConnection e) {
        float[] array = e.ReadReal((DeviceArea)(object)Type);
        float[] value = Value;
        // Copies only the overlap. A 3-element read into a 5-element Value updates the first 3 and
        // keeps the last 2, and the existing Value array is returned, not the array just read.
        global::System.Array.Copy(array, value, global::System.Math.Min(array.Length, value.Length));
        return Value;
    }

    protected override IPlcVariable CreateCopy(Connection e) {
        return new RealArrayTag((Address)e, Name, anw());
    }

    protected override void WriteToPlc(PlcDeviceConnection e, float[] @as) {
        e.WriteReal((DeviceArea)(object)Type, @as);
        float[] value = Value;
        // The whole input goes to the PLC, then as much as fits is copied into Value so the local
        // copy follows the last write.
        global::System.Array.Copy(@as, value, global::System.Math.Min(@as.Length, value.Length));
    }
}
