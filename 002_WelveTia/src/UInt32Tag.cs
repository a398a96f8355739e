/*
 * Defines an array tag of 32-bit unsigned values whose type is a DWordArray. The constructors
 * either build that type from a dimension, optionally tied to an encoding, or take a DWordArray
 * directly. Rebinding through WithLocation or __nd8332bdeffe620964cf26429 yields a tag with the
 * same location and label.
 */
using System;

/// <summary>
/// Array tag of 32-bit unsigned values in the CPU's memory.
/// </summary>
internal sealed class UInt32Tag : ShapedArray<uint>
{
    public UInt32Tag(TrimmedName address, int dim) : this(DWordArray.Create(dim), address) { }

    public UInt32Tag(PlcValue2 encoding, TrimmedName address, int dim) : this(DWordArray.Create25(encoding, dim), address) { }

    public UInt32Tag(DWordArray type, TrimmedName address) : base(type, address) { }

    public override IPlcNode WithLocation(PlcValue2 encoding)
    {
        ArgumentGuard.ValidateNotNull(encoding, nameof(encoding), false);

        // A directly addressable type already has a fixed location, so the same instance is
        // returned and the encoding is not used.
        if (GetDataType().IsDirectlyAddressable()) return this;

        var result = new UInt32Tag((DWordArray)GetDataType().WithSource(encoding), GetLocation());
        result.SetLabel(GetDisplayText());
        return result;
    }

    protected override TypeBinding WithDataType(PlcTag type)
    {
        UInt32Tag result = new UInt32Tag((DWordArray)type, GetLocation());
        result.SetLabel(GetDisplayText());
        return result;
    }
}
