/*
 * Array tag of 16-bit unsigned values backed by a WordArray type. The params constructors size
 * that type from the number of values, and the others from dim. Elements are exposed as
 * UInt16Variable items named with the tag's name and index, and device reads and writes are
 * mirrored into the array returned by GetInitialValue.
 */
using System;
using Welrator.Advanced;

/// <summary>
/// Array tag of 16-bit unsigned values in the CPU's memory.
/// </summary>
internal sealed class UInt16ArrayTag : PlcArrayTag<ushort, UInt16Variable> {
    public UInt16ArrayTag( WordArray type ) : base( (VariableBase)type, Array.Empty<ushort>() ) { }

    public UInt16ArrayTag( PlcValue2 address, int dim ) : this( WordArray.Create7( address, dim ) ) { }

    public UInt16ArrayTag( PlcValue2 address, params ushort[] value ) : this( WordArray.Create7( address, value.Length ), value ) { }

    public UInt16ArrayTag( WordArray type, params ushort[] value ) : base( (VariableBase)type, value ) { }

    public UInt16ArrayTag( PlcValue2 address, TrimmedName name, int dim ) : base( (VariableBase)WordArray.Create7( address, dim ), name, Array.Empty<ushort>() ) { }

    public UInt16ArrayTag( PlcValue2 address, TrimmedName name, params ushort[] value ) : base( (VariableBase)WordArray.Create7( address, value.Length ), name, value ) { }

    public UInt16ArrayTag( WordArray type, TrimmedName name, params ushort[] value ) : base( (VariableBase)type, name, value ) { }

    protected override UInt16Variable CreateItem( int index ) {
        WordTag2 type = (WordTag2)Type.GetElement( index );
        string varName = string.Format( Prompt.IndexedMemoryAddrOf, Name, index );
        return new UInt16Variable( type, (TrimmedName)varName, this[ index ] );
    }

    protected override ushort[] ReadFromDevice( PlcDeviceConnection cntor ) {
        ushort[] results = cntor.ReadUInt16( (WordArray)Type );
        ushort[] values = GetInitialValue();
        // Copies only the shorter length. A 5-value device result into a 3-slot array copies 3
        // values, and a 2-value result leaves the last slot as it was.
        Array.Copy( results, values, Math.Min(results.Length, values.Length) );
        return GetInitialValue();
    }

    protected override IPlcVariable CreateView( PlcAddress2 encoding ) {
        // The view keeps the name and the element count but places the tag at the new encoding.
        return new UInt16ArrayTag( (PlcValue2)encoding, Name, GetCount() );
    }

    protected override void WriteToDevice( PlcDeviceConnection cntor, ushort[] value ) {
        cntor.WriteUInt16( (WordArray)Type, value );

        ushort[] values = GetInitialValue();
        // Once the write returns, the sent values are copied the same way, so the cached array
        // matches what was written.
        Array.Copy( value, values, Math.Min(value.Length, values.Length) );
    }
}
