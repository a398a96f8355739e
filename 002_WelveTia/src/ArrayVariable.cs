/*
 * Array variable that, at construction, reads a block of raw elements for its address into rawData
 * and then sets the initial value. The tag's element data type selects the raw element type and
 * the read routine. Bool arrays use a bit-aware routine that also passes the bit index. Both read
 * helpers size the buffer from GetCount and map the address area to a character code before
 * calling the routine.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class ArrayVariable<TRaw, TElement> : TypedVariable3<TRaw[], TElement[]>
{
    /// <summary>
    /// Holds the block read in the constructor; its runtime element type is the TRawData chosen for
    /// the data type.
    /// </summary>
    private TRaw[] rawData;

    public ArrayVariable(PlcTag type, TElement[] value) : base(type, value)
    {
        PlcDataType dataType = this.GetTag().GetDataType();
        // Each data type is matched to a buffer element type and a read routine; any unlisted type
        // throws NotSupportedException before the initial value is set.
        if (dataType == PlcDataType.Bool)
        {
            this.ReadValuesAt<byte>(new ReadBlockAtDelegate<byte>(this.Exchange));
        }
        else if (dataType == PlcDataType.Byte)
        {
            this.ReadValues<byte>(new ReadBlockDelegate<byte>(this.Exchange));
        }
        else if (dataType == PlcDataType.Char)
        {
            this.ReadValues<char>(new ReadBlockDelegate<char>(this.Exchange));
        }
        else if (dataType == PlcDataType.Double)
        {
            this.ReadValues<double>(new ReadBlockDelegate<double>(this.Exchange));
        }
        else if (dataType == PlcDataType.Int)
        {
            this.ReadValues<short>(new ReadBlockDelegate<short>(Exchange));
        }
        else if (dataType == PlcDataType.DInt)
        {
            this.ReadValues<int>(new ReadBlockDelegate<int>(this.Exchange));
        }
        else if (dataType == PlcDataType.LInt)
        {
            this.ReadValues<long>(new ReadBlockDelegate<long>(this.Exchange));
        }
        else if (dataType == PlcDataType.Real)
        {
            this.ReadValues<float>(new ReadBlockDelegate<float>(this.Exchange));
        }
        else if (dataType == PlcDataType.LReal)
        {
            this.ReadValues<double>(new ReadBlockDelegate<double>(Exchange));
        }
        else if (dataType == PlcDataType.Word)
        {
            this.ReadValues<ushort>(new ReadBlockDelegate<ushort>(this.Exchange));
        }
        else if (dataType == PlcDataType.DWord)
        {
            this.ReadValues<uint>(new ReadBlockDelegate<uint>(this.Exchange));
        }
        else if (dataType == PlcDataType.LWord)
        {
            this.ReadValues<ulong>(new ReadBlockDelegate<ulong>(this.Exchange));
        }
        else
        {
            throw new NotSupportedException();
        }
        this.SetValue(value);
    }

    [SpecialName]
    public override object GetRawValue()
    {
        return base.GetRawValue();
    }

    private void ReadValues<TRawData>(ReadBlockDelegate<TRawData> read)
    {
        PlcAddress2 address = this.GetTag().Create();
        TRawData[] buffer = new TRawData[this.GetCount()];
        // An area number of -1 is sent as 0, so an address with number 5 reads from block 5 and
        // one reporting -1 reads from 0.
        read(DataTypeMapper.ToChar(address.GetAreaType()), (address.GetAreaNumber() == -1) ? 0 : address.GetAreaNumber(), address.GetByteOffset(), buffer.Length, buffer);
        // The buffer reaches TRaw[] through object, so the cast is checked only at run time, and
        // TRaw must fit the element type chosen for the data type.
        this.rawData = (TRaw[])(object)buffer;
    }

    private void ReadValuesAt<TRawData>(ReadBlockAtDelegate<TRawData> read)
    {
        PlcAddress2 address = this.GetTag().Create();
        TRawData[] buffer = new TRawData[this.GetCount()];
        // Same as ReadValues but also passes the address's bit index, so a bool array can start in
        // the middle of a byte.
        read(DataTypeMapper.ToChar(address.GetAreaType()), (address.GetAreaNumber() == -1) ? 0 : address.GetAreaNumber(), address.GetByteOffset(), address.GetBitIndex(), buffer.Length, buffer);
        this.rawData = (TRaw[])(object)buffer;
    }

    /// <summary>
    /// Routines get the area code, block number, byte offset, element count and the buffer to fill;
    /// their int result is not used here.
    /// </summary>
    private delegate int ReadBlockDelegate<TData>(char area, int number, int offset, int count, TData[] buffer);

    private delegate int ReadBlockAtDelegate<TData>(char area, int number, int offset, int bit, int count, TData[] buffer);
}
