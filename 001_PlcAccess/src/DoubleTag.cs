/*
 * Describes double-valued PLC buffers. The Create overloads build descriptors from an element
 * count, optionally with an address and a name. The default value is a zero-filled array sized by
 * atq(), and editing goes through RealEditor.
 */
using WelveTia.Advanced;

internal sealed class DoubleTag : BufferBase {
    internal DoubleTag(Context e)
        : base(e) {
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override object DefaultValue() {
        // Each call allocates a fresh array, so callers never share one default instance.
        return new double[atq()];
    }

    public static DoubleTag Create(int e) {
        return (DoubleTag)(object)TagDescriptor.ath(PlcValueType.Double, typeof(double), e);
    }

    public static DoubleTag Create(Address e, int @as) {
        return (DoubleTag)(object)TagDescriptor.ath(PlcValueType.Double, typeof(double), e, @as);
    }

    public static DoubleTag Create(Address e, TagName @as, int by) {
        return (DoubleTag)(object)TagDescriptor.ath(PlcValueType.Double, typeof(double), e, @as, by);
    }

    public override ITypedItem CreateEditor() {
        return new RealEditor(this);
    }
}
