/// <summary>
/// Variable descriptor for DInt data held as int arrays. The static Create overloads ask
/// Address2.Create for a DInt operand with element type int and cast the result. CreateBuffer
/// allocates an int array of the variable's length, and CreateCodec hands this instance to an
/// Int32ArrayCodec.
/// </summary>
internal sealed class Int32Tag : AbstractVariable {
    internal Int32Tag(ExpressionHost host) : base(host) {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override object CreateBuffer() {
        return new int[this.GetLength()];
    }
    public static Int32Tag Create(int length) {
        // The cast throws InvalidCastException if Address2.Create returns an object that is not an
        // Int32Tag.
        return (Int32Tag)(object)Address2.Create(DataType.DInt, typeof(int), length);
    }
    public static Int32Tag Create(Address address, int length) {
        return (Int32Tag)(object)Address2.Create(DataType.DInt, typeof(int), address, length);
    }
    public static Int32Tag Create(Address address, CacheKey name, int length) {
        return (Int32Tag)(object)Address2.Create(DataType.DInt, typeof(int), address, name, length);
    }
    public override IDescriptor CreateCodec() {
        return new Int32ArrayCodec(this);
    }
}
